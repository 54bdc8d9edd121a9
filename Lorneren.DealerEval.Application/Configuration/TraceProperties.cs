/*
 * Property-name keys for trace and log data. Each constant's value is its own identifier through
 * nameof, so renaming a constant also changes the key string that is emitted. The keys cover
 * application and assembly identity, instance and correlation ids, the request path and body, and
 * the user's Auth0 id, name, email, business unit and role.
 */
namespace Lorneren.DealerEval.Application.Configuration
{
    public static class TraceProperties
    {
        public const string AppId = nameof(AppId);

        public const string ApplicationName = nameof(ApplicationName);

        public const string AssemblyFileVersion = nameof(AssemblyFileVersion);

        public const string AssemblyInfoVersion = nameof(AssemblyInfoVersion);

        public const string AssemblyVersion = nameof(AssemblyVersion);

        public const string Auth0Id = nameof(Auth0Id);

        public const string BusinessUnit = nameof(BusinessUnit);

        public const string CorrelationId = nameof(CorrelationId);

        public const string EmailAddress = nameof(EmailAddress);

        public const string FirstName = nameof(FirstName);

        public const string InstanceId = nameof(InstanceId);

        public const string LastName = nameof(LastName);

        public const string RequestBody = nameof(RequestBody);

        public const string RequestPath = nameof(RequestPath);

        public const string Role = nameof(Role);
    }
}
