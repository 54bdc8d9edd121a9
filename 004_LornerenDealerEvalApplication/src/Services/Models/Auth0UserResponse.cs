namespace Lorneren.DealerEval.Application.Services.Models
{
    public class Auth0UserResponse
    {
    }
}
