/*
 * Records one login attempt by a user account, with its time, whether it succeeded, and an
 * optional error message.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class LoginHistory
{
    public int LoginHistoryId { get; set; }

    public DateTime Timestamp { get; set; }

    public int UserAccountId { get; set; }

    public bool WasSuccessful { get; set; }

    public string? ErrorMessage { get; set; }

    public virtual UserAccount UserAccount { get; set; } = null!;
}
