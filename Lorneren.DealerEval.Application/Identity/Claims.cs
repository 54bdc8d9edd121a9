/*
 * Claim type names shared by code that reads or writes identity claims, giving each claim one
 * spelling.
 */
namespace Lorneren.DealerEval.Application.Identity;

public static class Claims
{
    public const string LastLoginDate = "LastLoginDate";
    public const string UserAccountId = "UserAccountId";
    /// <summary>
    /// Matches the standard JWT subject claim name.
    /// </summary>
    public const string Subject = "sub";
    public const string EffectiveRoleId = "EffectiveRoleId";
    public const string BusinessUnit = "BusinessUnit";
    public const string DistrictId = "DistrictId";
    public const string DistrictName = "DistrictName";
    public const string ZoneId = "ZoneId";
    public const string ZoneName = "ZoneName";
}
