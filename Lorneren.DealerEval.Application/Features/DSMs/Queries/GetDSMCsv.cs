/*
 * Builds a CSV export of DSMs as a byte array. The handler sends a SearchDSMs query with paging
 * fields left null and rows ordered ascending by the name sort label. It then passes the returned
 * items to the CSV processor. The private class map fixes the columns, their headers and how dates
 * and nested zone and district objects become text.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.DSMs.Queries;

public static class GetDSMCsv
{
    public record Query : IRequest<byte[]>;

    public class Handler(IMediator mediator, ICsvProcessor csvProcessor) : IRequestHandler<Query, byte[]>
    {
        private readonly IMediator _mediator = mediator;
        private readonly ICsvProcessor _csvProcessor = csvProcessor;
        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            // The order is given as text, the sort label followed by " ascending", so the label
            // must match a key that SearchDSMs accepts for ordering.
            var command = new SearchDSMs.Query
            {
                PageStart = null,
                PageSize = null,
                OrderBy = DSMViewModel.NameSort.Label + " ascending",
            };
            var dsms = (await _mediator.Send(command, cancellationToken)).Items;
            // The map is chosen by the second type argument, so the column layout comes only from
            // DSMViewModelCsvMap.
            return await _csvProcessor.WriteFileAsync<DSMViewModel, DSMViewModelCsvMap>(dsms, cancellationToken);
        }
    }

    private class DSMViewModelCsvMap : ClassMap<DSMViewModel>
    {
        public DSMViewModelCsvMap()
        {
            Map(x => x.FullName, true).Name("DSM");
            // The date is written as MM/dd/yyyy, so a login on 3 July 2024 becomes 07/03/2024 and
            // a null date becomes an empty cell.
            Map(x => x.LastLoginDateUtc, true)
                .Convert(x => x.Value.LastLoginDateUtc.HasValue
                    ? x.Value.LastLoginDateUtc.Value.ToString("MM/dd/yyyy")
                    : string.Empty)
                .Name("Last Login");
            // Only the zone's name is written, and a null Zone gives a null value instead of
            // throwing.
            Map(x => x.Zone, true)
                .Convert(x => x.Value.Zone?.Name)
                .Name("Zone");
            Map(x => x.District, true)
                .Convert(x => x.Value.District?.Name)
                .Name("District");
            // These columns have no Name call, so CsvHelper uses the member name as the header.
            Map(x => x.Compliant, true);
            Map(x => x.NotCompliant, true);
            Map(x => x.Override, true);
            Map(x => x.NoRecord, true).Name("No Record");
        }
    }
}
