/*
 * Payload passed to question add, update, clone and delete callbacks; handlers may set Close to
 * collapse the row.
 */
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models
{
    public class AddOrUpdateQuestionEventArgs
    {
        public QuestionModel Question { get; set; }
        public bool Close { get; set; }
    }
}
