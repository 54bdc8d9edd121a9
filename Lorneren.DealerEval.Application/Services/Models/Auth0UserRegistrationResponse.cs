/*
 * Result of an Auth0 registration; UserId becomes the account's Auth0Id.
 */
namespace Lorneren.DealerEval.Application.Services.Models
{
    public class Auth0UserRegistrationResponse
    {
        public string UserId { get; set; } = null!;
    }
}
