/*
 * Holds fixed, user-facing error texts that are shared across the application, so failed lookups
 * of zones, districts, roles, severities and business units, and failed notification field checks,
 * report the same wording.
 */
namespace Lorneren.DealerEval.Application;

public class ErrorMessages
{
	/// <summary>
	/// Because these are const, their values are copied into calling assemblies when those are
	/// compiled, so changing a message requires rebuilding the assemblies that use it.
	/// </summary>
	public const string InvalidId = "Invalid Id";
    public const string ZoneDoesNotExist = "Zone not found";
	public const string DistrictDoesNotExist = "District not found";
	public const string RoleDoesNotExist = "Role not found";
	public const string NotificationSeverityDoesNotExist = "Notification Severity not found";
	public const string BusinessUnitDoesNotExist = "Business Unit not found";
	public const string BusinessUnitRequired = "Business Unit required";
	public const string NotificationSeverityRequired = "Severity required";
	public const string NotificationMessageRequired = "Message required";
	public const string NotificationStartDateRequired = "Start Date required";
	public const string NotificationEndDateRequired = "End Date required";
	public const string NotificationEndDateMustBeAfterStartDate = "End Date must be after valid Start Date";
}
