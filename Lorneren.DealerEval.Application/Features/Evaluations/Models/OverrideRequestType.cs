/*
 * Says whether an override request adds or removes.
 */
namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public enum OverrideRequestType
{
    Add,
    Remove
}
