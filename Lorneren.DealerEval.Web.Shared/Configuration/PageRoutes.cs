/*
 * Central list of page route strings: constants hold route templates with placeholders such as
 * {DealerIdParam:int}, and helper methods build concrete links by replacing each placeholder with
 * the given id. Nested static classes group the routes by feature. Each helper's Replace text must
 * match its template character for character, including any :int constraint, or the placeholder is
 * left in the returned path.
 */
using System;

namespace Lorneren.DealerEval.Web.Shared.Configuration
{
    public static class PageRoutes
    {
        public const string Home = "/";

        public const string Start = "/start";

        public const string Dashboard = "/dashboard";

        public const string Import = "/import";

        public const string Sync = "/sync";

        public const string Help = "/help";

        /// <summary>
        /// Template form of the error route; Error fills it in.
        /// </summary>
        public const string ErrorTemplate = "/error/{ErrorCode}";

        /// <summary>
        /// For example, Error("404") returns "/error/404". errorCode must not be null, because
        /// ToString is called on it.
        /// </summary>
        public static string Error(string errorCode)
        {
            return ErrorTemplate.Replace("{ErrorCode}", errorCode.ToString());
        }

        public static class Questionnaires
        {
            public const string List = "/questionnaires";

            public const string Add = "/questionnaires/add";

            public const string EditTemplate = "/questionnaires/{QuestionnaireIdParam}";

            /// <summary>
            /// Guid.ToString() gives the 36-character hyphenated form (8-4-4-4-12 hex digits),
            /// which is the text that ends up in the path.
            /// </summary>
            public static string Edit(Guid questionnaireId)
            {
                return EditTemplate.Replace("{QuestionnaireIdParam}", questionnaireId.ToString());
            }

            public const string HistoryTemplate = "/questionnaires/{QuestionnaireIdParam}/history";

            public static string History(Guid questionnaireId)
            {
                return HistoryTemplate.Replace("{QuestionnaireIdParam}", questionnaireId.ToString());
            }
        }

        public static class QuestionnaireQuestions
        {
            public const string HistoryTemplate = "/questionnaires/{QuestionnaireIdParam}/{QuestionnaireQuestionIdParam}/history";

            /// <summary>
            /// Replaces two distinct placeholders in turn; since neither contains the other, the
            /// order of the two Replace calls does not matter.
            /// </summary>
            public static string History(Guid questionnaireId, Guid questionnaireQuestionId)
            {
                return HistoryTemplate
                    .Replace("{QuestionnaireIdParam}", questionnaireId.ToString())
                    .Replace("{QuestionnaireQuestionIdParam}", questionnaireQuestionId.ToString());
            }
        }

        public static class Dealers
        {
            public const string List = "/dealers";

            /// <summary>
            /// The :int constraint is part of the placeholder text, so Detail must replace the
            /// whole "{DealerIdParam:int}" token.
            /// </summary>
            public const string DetailTemplate = "/dealers/{DealerIdParam:int}";

            /// <summary>
            /// For example, Detail(42) returns "/dealers/42".
            /// </summary>
            public static string Detail(int dealerId)
            {
                return DetailTemplate.Replace("{DealerIdParam:int}", dealerId.ToString());
            }

            public const string Upload = "/dealers/upload";
        }

        public static class Evaluations
        {
            public const string List = "/evaluations";

            public const string SelectTemplate = "/evaluations/select/{DealerIdParam:int}";

            /// <summary>
            /// Select(7) returns "/evaluations/select/7".
            /// </summary>
            public static string Select(int dealerId)
            {
                return SelectTemplate.Replace("{DealerIdParam:int}", dealerId.ToString());
            }

            public const string AddTemplate = "/evaluations/add/{QuestionnaireIdParam}/{DealerIdParam:int}";

            /// <summary>
            /// Fills in the questionnaire Guid first and the dealer id second; with dealer 12 the
            /// path ends in "/12" after the Guid.
            /// </summary>
            public static string Add(Guid questionnaireId, int dealerId)
            {
                return AddTemplate
                    .Replace("{QuestionnaireIdParam}", questionnaireId.ToString())
                    .Replace("{DealerIdParam:int}", dealerId.ToString());
            }

            public const string EditTemplate = "/evaluations/edit/{EvaluationIdParam}";

            public static string Edit(Guid evaluationId)
            {
                return EditTemplate.Replace("{EvaluationIdParam}", evaluationId.ToString());
            }

            /// <summary>
            /// Shares the /evaluations/{EvaluationIdParam} prefix with History, which only adds
            /// "/history".
            /// </summary>
            public const string OverviewTemplate = "/evaluations/{EvaluationIdParam}";

            public static string Overview(Guid evaluationId)
            {
                return OverviewTemplate
                    .Replace("{EvaluationIdParam}", evaluationId.ToString());
            }

            /// <summary>
            /// Builds on Overview, so a change to OverviewTemplate also moves the PDF export link:
            /// the result is the overview path plus "/export/pdf".
            /// </summary>
            public static string OverviewPdfExport(Guid evaluationId) => $"{Overview(evaluationId)}/export/pdf";

            public const string HistoryTemplate = "/evaluations/{EvaluationIdParam}/history";

            public static string History(Guid evaluationId)
            {
                return HistoryTemplate.Replace("{EvaluationIdParam}", evaluationId.ToString());
            }
        }

        public static class EvaluationAnswers
        {
            /// <summary>
            /// Same two-placeholder pattern as QuestionnaireQuestions.History, with the evaluation
            /// id first and the answer id second in the path.
            /// </summary>
            public const string HistoryTemplate = "/evaluations/{EvaluationIdParam}/{EvaluationAnswerIdParam}/history";

            public static string History(Guid evaluationId, Guid evaluationAnswerId)
            {
                return HistoryTemplate
                    .Replace("{EvaluationIdParam}", evaluationId.ToString())
                    .Replace("{EvaluationAnswerIdParam}", evaluationAnswerId.ToString());
            }
        }

        public static class DSM
        {
            public const string List = "/dsms";

            public const string DetailTemplate = "/dsms/{DsmIdParam:int}";

            /// <summary>
            /// Detail(3) returns "/dsms/3"; DBM.Detail follows the same pattern under "/dbms".
            /// </summary>
            public static string Detail(int dsmId)
            {
                return DetailTemplate.Replace("{DsmIdParam:int}", dsmId.ToString());
            }
        }

        public static class DBM
        {
            public const string List = "/dbms";

            public const string DetailTemplate = "/dbms/{DbmIdParam:int}";

            public static string Detail(int dbmId)
            {
                return DetailTemplate.Replace("{DbmIdParam:int}", dbmId.ToString());
            }
        }

        public static class Authentication
        {
            public const string Register = "/authentication/register";
            public const string Login = "/authentication/login";
            /// <summary>
            /// Sits under "/errors/" rather than the "/error/" prefix of ErrorTemplate, so
            /// Error(...) cannot produce it.
            /// </summary>
            public const string LoginFailed = "/errors/loginfailed";
        }

        public static class Notifications
        {
            public const string List = "/notifications";
        }

        public static class Reports
        {
            public const string List = "/reports";

            public const string CustomReport = "/reports/custom";

            public const string CustomReportBuilder = "/reports/custombuilder";
        }

        public static class Users
        {
            public const string Upload = "/users/upload";
        }
    }
}
