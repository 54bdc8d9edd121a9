/*
 * Names two kinds of manager, Sales and DBM, with values 0 and 1.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public enum ManagerType
{
    Sales,
    DBM
}
