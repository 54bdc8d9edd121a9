/*
 * Carries a requested override type and an optional reason.
 */
namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;
public class OverrideRequestModel
{
    public OverrideRequestType RequestType { get; set; }
    public string? Reason { get; set; }
}
