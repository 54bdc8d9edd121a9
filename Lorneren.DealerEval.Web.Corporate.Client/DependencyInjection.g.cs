#pragma warning disable 1591

using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Represents a collection of extension methods for registering services.
    /// </summary>
    public static class DiscoveredServicesExtensions
    {
        /// <summary>
        /// Registers services in the service collection.
        /// </summary>
        /// <param name="serviceCollection">The service collection.</param>
        /// <param name="tags">An optional set of tags to register services, only those with any matching tag or without registering tag will be registered.</param>
        /// <returns>
        /// The service collection.
        /// </returns>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Injectio.Generators", "3.1.0+6031f79dde03fd14efd6080cc50f8e3190c23116.6031f79dde03fd14efd6080cc50f8e3190c23116")]
        public static IServiceCollection AddLornerenDealerEvalWebCorporateClient(
            this IServiceCollection serviceCollection,
            params global::System.String[] tags)
        {
            global::System.Collections.Generic.IEnumerable<global::System.String> registeringTags = tags;
            
            // count the number of distinct tags
            int distinctTagsCount = new global::System.Collections.Generic.HashSet<global::System.String>(registeringTags ?? global::System.Linq.Enumerable.Empty<global::System.String>()).Count;
            
            // Lorneren.DealerEval.Web.Corporate.Client.Authentication.HostAuthenticationStateProvider: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Authentication.HostAuthenticationStateProvider),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Authentication.HostAuthenticationStateProvider),
                ServiceLifetime.Scoped));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Authentication.XsrfHttpMessageHandler: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::System.IDisposable),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Authentication.XsrfHttpMessageHandler),
                ServiceLifetime.Scoped));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Authentication.XsrfHttpMessageHandler),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Authentication.XsrfHttpMessageHandler),
                ServiceLifetime.Scoped));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDBMService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDBMService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DBMService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DBMService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DBMService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDealerService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDealerService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DealerService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DealerService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DealerService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDistrictsService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDistrictsService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DistrictsService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DistrictsService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DistrictsService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDSMService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IDSMService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DSMService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DSMService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.DSMService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Shared.Services.Interfaces.IEvaluationAnswerService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Shared.Services.Interfaces.IEvaluationAnswerService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.EvaluationAnswerService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.EvaluationAnswerService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.EvaluationAnswerService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Shared.Services.Interfaces.IEvaluationService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Shared.Services.Interfaces.IEvaluationService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.EvaluationService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.EvaluationService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.EvaluationService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.INotificationsService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.INotificationsService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.NotificationsService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.NotificationsService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.NotificationsService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IQuestionnaireQuestionService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IQuestionnaireQuestionService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.QuestionnaireQuestionService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.QuestionnaireQuestionService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.QuestionnaireQuestionService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IQuestionnaireService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IQuestionnaireService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.QuestionnaireService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.QuestionnaireService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.QuestionnaireService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IReportService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IReportService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.ReportService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.ReportService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.ReportService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IUserService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IUserService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.UserService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.UserService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.UserService),
                ServiceLifetime.Singleton));
            
            // Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IZonesService: service registration
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces.IZonesService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.ZonesService),
                ServiceLifetime.Singleton));
            serviceCollection.TryAdd(ServiceDescriptor.Describe(
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.ZonesService),
                typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Services.ZonesService),
                ServiceLifetime.Singleton));
            
            return serviceCollection;
        }
    }
}
#pragma warning restore 1591
