/*
 * Stores one image uploaded for an evaluation answer within a session, linked by Guid values only,
 * with no reference properties to other entities.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class EvaluationAnswerImageUpload
{
    public int EvaluationAnswerImageUploadId { get; set; }

    public Guid EvaluationAnswerImageId { get; set; }

    public Guid EvaluationAnswerId { get; set; }

    public Guid SessionId { get; set; }

    /// <summary>
    /// Position orders images for the same answer; nothing here enforces a range or uniqueness.
    /// </summary>
    public int Position { get; set; }

    public string? Content { get; set; }

    public string? ContentType { get; set; }

    public long Size { get; set; }

    public string? FileName { get; set; }
}
