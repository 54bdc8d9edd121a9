/*
 * District view model whose equality covers only Id, ZoneId and Type, so differing Name or
 * ZoneName values never affect comparisons or hashing.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Districts.Models;



public class DistrictViewModel : IHasName
{
    public int Id { get; set; }

    public int ZoneId { get; set; }

    public string ZoneName { get; set; } = null!;

    public string? Name { get; set; }

    public ManagerType? Type { get; set; }



    /// <summary>
    /// Any object that is not a DistrictViewModel, including null, is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is DistrictViewModel other)
        {
            return this.Id == other.Id
                   && this.ZoneId == other.ZoneId
                   && this.Type == other.Type;
        }

        return false;
    }

    /// <summary>
    /// Sums the hashes of the three members Equals compares; a null Type adds 0.
    /// </summary>
    public override int GetHashCode()
    {
        return this.Id.GetHashCode()
               + this.ZoneId.GetHashCode()
               + this.Type.GetHashCode();
    }

}
