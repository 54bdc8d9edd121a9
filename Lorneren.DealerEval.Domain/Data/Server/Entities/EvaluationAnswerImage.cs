/*
 * Stored image for one evaluation answer, with its Position, content type, size, file name and
 * URL. EvaluationAnswer holds the inverse collection.
 */
using System;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class EvaluationAnswerImage
{
    public Guid EvaluationAnswerImageId { get; set; }

    public Guid EvaluationAnswerId { get; set; }

    public int Position { get; set; }

    public string ContentType { get; set; } = null!;

    public long Size { get; set; }

    public string FileName { get; set; } = null!;

    public string Url { get; set; } = null!;

    public virtual EvaluationAnswer EvaluationAnswer { get; set; } = null!;
}
