/*
 * Contract for any type that exposes a read-only Name string.
 */
namespace Lorneren.DealerEval.Application.Common.Interfaces
{
    public interface IHasName
    {
        string Name { get; }
    }
}
