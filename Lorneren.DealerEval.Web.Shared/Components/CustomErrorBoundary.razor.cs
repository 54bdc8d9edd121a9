/*
 * Subclasses the framework ErrorBoundary and re-exposes its protected CurrentException publicly,
 * so parent code can read the caught exception.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class CustomErrorBoundary : ErrorBoundary
    {
        [Inject]
        private ILogger<CustomErrorBoundary> Logger { get; set; }
        public new Exception CurrentException => base.CurrentException;
    }
}
