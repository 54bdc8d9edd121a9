/*
 * Carries a questionnaire to add or update handlers, with a Close flag handlers may set.
 */
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models
{
    public class AddOrUpdateQuestionnaireEventArgs
    {
        public QuestionnaireModel Questionnaire { get; set; }
        public bool Close { get; set; }
    }
}
