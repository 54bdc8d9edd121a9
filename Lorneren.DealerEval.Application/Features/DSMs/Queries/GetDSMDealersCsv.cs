/*
 * Builds a CSV file of dealers, filtered by an optional zone, an optional district and a list of
 * business units. The handler turns the request into a SearchDealers query with no paging, ordered
 * ascending by the DealerSort label. It sends that query through the mediator and passes the
 * returned items to the CSV processor, together with the nested class map that selects the
 * exported columns and their headers.
 */
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Dealers.Queries;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using MediatR;
using CsvHelper.Configuration;

namespace Lorneren.DealerEval.Application.Features.DSMs.Queries;

public class GetDSMDealersCsv
{
    public record Query : IRequest<byte[]>
    {
        public int? DistrictId { get; set; }
        public int? ZoneId { get; set; }
        public List<int> BusinessUnitIds { get; set; } = new List<int>();
    }
    public class Handler : IRequestHandler<Query, byte[]>
    {
        private readonly IMediator _mediator;
        private readonly ICsvProcessor _csvProcessor;

        public Handler(IMediator mediator, ICsvProcessor csvProcessor)
        {
            _mediator = mediator;
            _csvProcessor = csvProcessor;
        }

        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            // We will use the SearchDealers query. We can simply map the request to that Query.
            SearchDealers.Query query = new()
            {
                BusinessUnitIds = request.BusinessUnitIds,
                PageSize = null,
                PageStart = null,
                OrderBy = DealerViewModel.DealerSort.Label + " ascending"
            };

            // A missing id leaves that filter on the query untouched; a given id becomes a
            // one-element list.
            if (request.ZoneId != null)
            {
                query.SalesZoneIds = new(1) { request.ZoneId!.Value };
            }

            if (request.DistrictId != null)
            {
                query.SalesDistrictIds = new(1) { request.DistrictId!.Value };
            }

            // Only the Items of this single response are written, and no further pages are
            // requested.
            var dealers = await _mediator.Send(query, cancellationToken);
            return await _csvProcessor.WriteFileAsync<DealerViewModel, DealerViewModelCsvMap>(dealers.Items, cancellationToken);

        }
    }

    /// <summary>
    /// Columns are written in the order they are mapped here, and unmapped properties are left out.
    /// Level and State have no Name, so their property names serve as headers.
    /// </summary>
    private class DealerViewModelCsvMap : ClassMap<DealerViewModel>
    {
        public DealerViewModelCsvMap() : base()
        {
            Map(x => x.DealerName, true).Name("Name");
            Map(x => x.Level, true);
            Map(x => x.SalesZoneName, true).Name("Zone");
            Map(x => x.SalesDistrictName, true).Name("District");
            Map(x => x.State, true);
            Map(x => x.LatestDsmCompletedDateUtc, true).Name("Last DSM Eval Date");
            Map(x => x.DsmStatusDisplay, true).Name("Last DSM Eval Status");

        }
    }
}
