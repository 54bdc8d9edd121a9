/*
 * Builds a CSV file of the dealers for one DBM zone and a set of business units. The handler sends
 * a SearchDealers query through the mediator with both paging values null and an ascending dealer
 * sort. It then passes the returned Items to ICsvProcessor along with the private class map, which
 * sets the columns and headers, and returns the file bytes.
 */
using System.Security.Claims;
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Utilities;
using static Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers;

namespace Lorneren.DealerEval.Application.Features.DBMs.Queries;

using MediatR;

public class GetDBMDealersCsv
{
    public record Query : IRequest<byte[]>
    {
        public int ZoneId { get; set; }
        public List<int> BusinessUnitIds { get; set; } = new();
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
            var query = new Dealers.Queries.SearchDealers.Query
            {
                DbmZoneIds = new List<int> { request.ZoneId },
                BusinessUnitIds = request.BusinessUnitIds,
                PageSize = null,
                PageStart = null,
                OrderBy = Dealers.Models.DealerViewModel.DealerSort.Label + " ascending"
            };
        
            var items = (await _mediator.Send(query, cancellationToken)).Items;
            
            // The map type goes in as a generic argument, so the processor applies
            // DealerViewModelCsvMap when writing these items.
            return await _csvProcessor.WriteFileAsync<Dealers.Models.DealerViewModel, DealerViewModelCsvMap>(items, cancellationToken);
        }

        
    }
    
    private class DealerViewModelCsvMap : ClassMap<Dealers.Models.DealerViewModel>
    {
        public DealerViewModelCsvMap()
        {
            // CsvHelper writes the columns in the order of the Map calls. Columns without Name,
            // such as Level and State, take the property name as their header.
            Map(x => x.DealerName).Name("Name");
            
            Map(x => x.Level);
            Map(x => x.DbmZoneName).Name("Zone");
            Map(x => x.DbmDistrictName).Name("District");
            Map(x => x.State);
            
            Map(x => x.LatestDbmCompletedDateUtc).Name("Last DBM Eval Date");
            
            Map(x => x.DbmStatusDisplay).Name("Last DBM Eval Status");
        }
    }
}
