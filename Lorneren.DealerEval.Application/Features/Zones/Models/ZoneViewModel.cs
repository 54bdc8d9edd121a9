/*
 * Exposes a zone as a plain id and name pair through IHasName.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;

namespace Lorneren.DealerEval.Application.Features.Zones.Models;

public class ZoneViewModel : IHasName
{
	public int Id { get; set; }
	public string Name { get; set; }
}
