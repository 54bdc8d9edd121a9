using System.CodeDom.Compiler;
using Lorneren.DealerEval.Application;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Common.Validation;
using Lorneren.DealerEval.Application.Identity;
using MediatR;
using Serilog;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection.Extensions;
using FluentValidation;
using System.Collections.Generic;

namespace Microsoft.Extensions.DependencyInjection;

public static class DiscoveredServicesExtensions
{
	[GeneratedCode("Injectio.Generators", "3.1.0+6031f79dde03fd14efd6080cc50f8e3190c23116.6031f79dde03fd14efd6080cc50f8e3190c23116")]
	public static IServiceCollection AddLornerenDealerEvalApplication(this IServiceCollection serviceCollection, params string[] tags)
	{
		var tagsSet = tags ?? [];
		var _ = new HashSet<string>(tagsSet);

		serviceCollection.TryAdd(ServiceDescriptor.Describe(typeof(global::Lorneren.DealerEval.Application.Identity.IUserAccessor), typeof(global::Lorneren.DealerEval.Application.Identity.UserAccessor), ServiceLifetime.Singleton));

		serviceCollection.TryAdd(ServiceDescriptor.Describe(typeof(global::Lorneren.DealerEval.Application.Identity.UserAccessor), typeof(global::Lorneren.DealerEval.Application.Identity.UserAccessor), ServiceLifetime.Singleton));

		serviceCollection.TryAdd(ServiceDescriptor.Describe(typeof(global::Lorneren.DealerEval.Application.Common.Utilities.IDateUtilities), typeof(global::Lorneren.DealerEval.Application.Common.Utilities.DateUtilities), ServiceLifetime.Singleton));

		serviceCollection.TryAdd(ServiceDescriptor.Describe(typeof(global::Lorneren.DealerEval.Application.Common.Utilities.DateUtilities), typeof(global::Lorneren.DealerEval.Application.Common.Utilities.DateUtilities), ServiceLifetime.Singleton));

		serviceCollection.TryAdd(ServiceDescriptor.Describe(typeof(global::Lorneren.DealerEval.Application.Common.Utilities.EvaluationStatusFormatter), typeof(global::Lorneren.DealerEval.Application.Common.Utilities.EvaluationStatusFormatter), ServiceLifetime.Singleton));

		serviceCollection.TryAdd(ServiceDescriptor.Describe(typeof(global::MediatR.IPipelineBehavior<,>), typeof(global::Lorneren.DealerEval.Application.Common.Validation.FluentValidationBehavior<,>), ServiceLifetime.Scoped));

		return serviceCollection;
	}
}
