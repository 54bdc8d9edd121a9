/*
 * Builds the relative request paths the corporate client sends to the server API, with one nested
 * static class per resource. Paths without an identifier are string constants, and paths that need
 * an identifier are methods that put it into a fixed template. Each such call returns a new
 * string, and no state is shared, so members can be used in any order. Some groups are built from
 * others: answer paths come from evaluation paths, and the overview export paths come from the
 * overview path.
 */
namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public static class ApiRoutes
{
    public static class Dealers
    {
        /// <summary>
        /// Every dealer path starts from this prefix. It has no leading slash, so it resolves
        /// relative to the path of the HttpClient base address.
        /// </summary>
        const string BasePath = "api/dealers";
        public const string Search = $"{BasePath}/search";
        public const string CsvExport = $"{BasePath}/export/csv";

        /// <summary>
        /// Example: Get(42) returns "api/dealers/42".
        /// </summary>
        public static string Get(int id) => $"{BasePath}/{id}";
        /// <summary>
        /// Upload, Template and ImagesUpload are static readonly rather than const, so their values
        /// are read at run time instead of being copied into callers when they compile.
        /// </summary>
        public static readonly string Upload = $"{BasePath}/upload";
        public static readonly string Template = $"{BasePath}/template";
        public static readonly string ImagesUpload = $"{BasePath}/images/sync/up";
    }
    public static class Evaluations
    {
        const string BasePath = "api/evaluations";
        public const string Search = $"{BasePath}/search";
        public const string CsvExport = $"{BasePath}/export/csv";
        /// <summary>
        /// A Guid goes in in its default hyphenated 36-character form, so this gives
        /// api/evaluations/{id}/history.
        /// </summary>
        public static string History(Guid id) => $"{BasePath}/{id}/history";
        public static string Override(Guid id) => $"{BasePath}/{id}/override";
        /// <summary>
        /// Update and Delete return the same path, so the path alone does not tell the two
        /// operations apart.
        /// </summary>
        public static string Update(Guid id) => $"{BasePath}/{id}";
        public static string Delete(Guid id) => $"{BasePath}/{id}";
        public static string Overview(Guid id) => $"{BasePath}/{id}/overview";
        /// <summary>
        /// Built on Overview, so a change to the overview path also moves both export paths. The
        /// result ends in /overview/export/pdf.
        /// </summary>
        public static string OverviewPdfExport(Guid id) => Overview(id) + "/export/pdf";
        public static string OverviewCsvExport(Guid id) => Overview(id) + "/export/csv";
    }
    public static class EvaluationAnswers
    {
        /// <summary>
        /// Nested under the path from Evaluations.Update, giving
        /// api/evaluations/{evaluationId}/answers/{evaluationAnswerId}. Changing the evaluations
        /// prefix changes this path too.
        /// </summary>
        public static string Update(Guid evaluationId, Guid evaluationAnswerId) => $"{ApiRoutes.Evaluations.Update(evaluationId)}/answers/{evaluationAnswerId}";
    }
    public static class Questionnaires
    {
        public const string BasePath = "api/questionnaires";
        /// <summary>
        /// List and AddQuestionnaire are both the bare prefix. Detail, Update and Delete likewise
        /// give the same prefix-plus-id path.
        /// </summary>
        public const string List = $"{BasePath}";
        public const string AddQuestionnaire = $"{BasePath}";
        /// <summary>
        /// Download and Search are expression-bodied properties, so each read builds the string
        /// again instead of holding a constant.
        /// </summary>
        public static string Download => $"{BasePath}/download";
        public static string Search => $"{BasePath}/search";
        public static string Detail(Guid id) => $"{BasePath}/{id}";
        public static string Summary(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/summary";
        public static string History(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/history";
        public static string Update(Guid id) => $"{BasePath}/{id}";
        public static string Clone(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/clone";
        public static string Rename(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/rename";
        public static string Delete(Guid questionnaireId) => $"{BasePath}/{questionnaireId}";
    }
    public static class QuestionnaireQuestions
    {
        /// <summary>
        /// Holds the same text as Questionnaires.BasePath but is a separate constant, so changing
        /// one prefix leaves the other as it was.
        /// </summary>
        public const string BasePath = "api/questionnaires";
        public static string Summary(Guid questionnaireId, Guid questionnaireQuestionId) => $"{BasePath}/{questionnaireId}/questions/{questionnaireQuestionId}/summary";
        public static string History(Guid questionnaireId, Guid questionnaireQuestionId) => $"{BasePath}/{questionnaireId}/questions/{questionnaireQuestionId}/history";
        /// <summary>
        /// Unlike the other members here, this path has no questions segment: it is
        /// api/questionnaires/{questionnaireId}/download.
        /// </summary>
        public static string Download(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/download";
        public static string Add(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/questions";
        /// <summary>
        /// Category and group renames are keyed by questionnaire, not by a single question, so they
        /// take only the questionnaire id.
        /// </summary>
        public static string RenameCategory(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/questions/category/rename";
        public static string RenameGroup(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/questions/group/rename";
        public static string Clone(Guid questionnaireId, Guid questionnaireQuestionId) => $"{BasePath}/{questionnaireId}/questions/{questionnaireQuestionId}/clone";
        public static string Update(Guid questionnaireId, Guid questionnaireQuestionId) => $"{BasePath}/{questionnaireId}/questions/{questionnaireQuestionId}";
        public static string UpdateSort(Guid questionnaireId) => $"{BasePath}/{questionnaireId}/questions/sort";
        public static string Delete(Guid questionnaireId, Guid questionnaireQuestionId) => $"{BasePath}/{questionnaireId}/questions/{questionnaireQuestionId}";
    }
    public static class Notifications
    {
        /// <summary>
        /// Each notification member repeats the literal prefix. Delete and Update produce the same
        /// path for a given id.
        /// </summary>
        public const string Create = $"api/notifications";
        public const string Search = $"api/notifications/search";
        public static string Delete(int id) => $"api/notifications/{id}";
        public static string Update(int id) => $"api/notifications/{id}";
    }
    public static class Users
    {
        /// <summary>
        /// This prefix is singular, while the other groups use plural prefixes.
        /// </summary>
        const string BasePath = "api/user";
        public const string Get = $"{BasePath}";
        public static readonly string Upload = $"{BasePath}/upload";
        public static readonly string Template = $"{BasePath}/template";
    }
    public static class Auth
    {
        /// <summary>
        /// This is the only path with a leading slash. When it is resolved against a base address,
        /// it replaces the base address's own path instead of extending it.
        /// </summary>
        public const string Logout = $"/api/authorization/account/logout";
    }
    public static class DBMs
    {
        /// <summary>
        /// DBMs and DSMs use the same three path shapes under their own prefixes.
        /// </summary>
        public const string Search = $"api/dbms/search";
        public const string CsvExport = $"api/dbms/export/csv";
        public const string DealerCsvExport = $"api/dbms/dealers/export/csv";
    }
    public static class DSMs
    {
        public const string Search = $"api/dsms/search";
        public const string CsvExport = $"api/dsms/export/csv";
        public const string DealerCsvExport = $"api/dsms/dealers/export/csv";
    }
    public static class Districts
    {
        public const string Search = $"api/districts/search";
    }
    public static class Reports
    {
        public const string Summary = $"api/reports/summary";
        /// <summary>
        /// Both custom report paths sit under api/reports/custom.
        /// </summary>
        public const string MetricCounts = $"api/reports/custom/metrics";
        public const string CustomReportCsv = $"api/reports/custom/export/csv";
    }
    public static class Roles
    {
        public const string Get = $"api/roles";
    }
    public static class Zones
    {
        public const string Get = $"api/zones";
    }
}
