/*
 * Role names as string constants; const values are compiled into callers, so changing one needs
 * callers rebuilt.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public static class RoleNames
{
    public const string LornerenCorporate = "Lorneren Corporate";
    public const string DBM = "DBM";
    public const string NationalDSM = "National DSM";
    public const string ZoneDSM = "Zone DSM";
    public const string DistrictDSM = "District DSM";
}
