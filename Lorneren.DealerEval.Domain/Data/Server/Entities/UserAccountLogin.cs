/*
 * Records one login attempt by a user account, with its time, its login type, whether it
 * succeeded, and an optional error message.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class UserAccountLogin
{
    public int UserAccountLoginId { get; set; }

    public DateTime Timestamp { get; set; }

    public int UserAccountId { get; set; }

    /// <summary>
    /// Points at a UserAccountLoginType row, which names the kind of login.
    /// </summary>
    public int UserAccountLoginTypeId { get; set; }

    public bool WasSuccessful { get; set; }

    public string? ErrorMessage { get; set; }

    public virtual UserAccount UserAccount { get; set; } = null!;

    public virtual UserAccountLoginType UserAccountLoginType { get; set; } = null!;
}
