/*
 * Describes one stored image of an answer, with its position, content type, size, file name and
 * URL, as sent in a sync response.
 */
namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationAnswerImageForSyncResponse
{
	public Guid EvaluationAnswerImageId { get; set; }
	public int Position { get; set; }
	public string ContentType { get; set; }
	public long Size { get; set; }
	public string FileName { get; set; }
	public string Url { get; set; }
}
