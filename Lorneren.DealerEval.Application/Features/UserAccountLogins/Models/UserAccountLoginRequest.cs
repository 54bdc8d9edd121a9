/*
 * Carries one login event for a user account: its login type, any error message, and an optional
 * timestamp, all fixed once the object is initialized.
 */
using System;

namespace Lorneren.DealerEval.Application.Features.UserAccountLogins.Models;

public class UserAccountLoginRequest
{
    public int UserAccountId { get; init; }
	public int UserAccountLoginTypeId { get; init; }
	public string ErrorMessage { get; init; }
	public DateTime? Timestamp { get; init; }
}
