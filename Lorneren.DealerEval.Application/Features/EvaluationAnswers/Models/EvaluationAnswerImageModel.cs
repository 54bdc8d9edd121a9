/*
 * Holds one evaluation answer image: its Guid id, content type, content string, file name and
 * numeric size.
 */
using System;

namespace Lorneren.DealerEval.Application.Features.EvaluationAnswers.Models
{
    public class EvaluationAnswerImageModel
    {
        public Guid EvaluationAnswerImageId { get; set; }
        public string? ContentType { get; set; }
        public string? Content { get; set; }
        public string? FileName { get; set; }
        public long Size { get; set; }
    }
}
