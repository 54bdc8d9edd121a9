/*
 * Defines four notification severities as a SmartEnum with values from Success (1) to Error (4),
 * so value comparisons between members follow that order; the constructor is public.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class NotificationSeverities : SmartEnum<NotificationSeverities>
{
    public static readonly NotificationSeverities Success = new (nameof(Success), 1);
    public static readonly NotificationSeverities Info = new (nameof(Info), 2);
    public static readonly NotificationSeverities Warning = new (nameof(Warning), 3);
    public static readonly NotificationSeverities Error = new (nameof(Error), 4);

    public NotificationSeverities(string name, int value) : base(name, value)
    {
    }
}
