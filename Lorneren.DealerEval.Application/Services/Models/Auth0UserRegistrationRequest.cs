/*
 * Data sent to register a user in Auth0; only Email is non-nullable.
 */
namespace Lorneren.DealerEval.Application.Services.Models
{
    public class Auth0UserRegistrationRequest
    {
        public string Email { get; set; } = null!;
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
    }
}
