/*
 * Holds an Auth0 user's id and e-mail address.
 */
namespace Lorneren.DealerEval.Application.Services.Models
{
    public class Auth0UserResponse
    {
        public string UserId { get; set; } = null!;
        public string Email { get; set; } = null!;
    }
}
