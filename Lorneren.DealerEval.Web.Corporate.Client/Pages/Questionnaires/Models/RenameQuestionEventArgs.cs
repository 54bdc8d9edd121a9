/*
 * Holds a question's previous and new names for rename notifications.
 */
namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models
{
    public class RenameQuestionEventArgs
    {
        public string FromName { get; set; }
        public string ToName { get; set; }
    }
}
