/*
 * Exports the dealer list as CSV bytes. The handler reuses the SearchDealers query through MediatR
 * with no paging values and ordering by "dealer", then writes the resulting items with a private
 * CsvHelper class map.
 */
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using CsvHelper.Configuration;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Dealers.Queries;

public static class GetDealersCsv
{
    public record Query : IRequest<byte[]>;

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
            // PageSize and PageStart are set to null and OrderBy to "dealer". Only the Items of
            // the search result are written.
            var dealers = (await _mediator.Send(new SearchDealers.Query { PageSize = null, PageStart = null, OrderBy = "dealer" }, cancellationToken)).Items;
            return await _csvProcessor.WriteFileAsync<DealerViewModel, DealerViewModelCsvMap>(dealers, cancellationToken);
        }
    }

    /// <summary>
    /// With CsvHelper, the columns follow the order of these Map calls. Name sets the header text.
    /// </summary>
    private class DealerViewModelCsvMap : ClassMap<DealerViewModel>
    {
        public DealerViewModelCsvMap()
        {
            Map(x => x.DealerName).Name("Name");
            // Level and State have no Name call, so their headers are the property names.
            Map(x => x.Level);
            Map(x => x.SalesZoneName).Name("Sales Zone");
            Map(x => x.SalesDistrictName).Name("Sales District");
            Map(x => x.DbmZoneName).Name("DBM Zone");
            Map(x => x.DbmDistrictName).Name("DBM District");
            Map(x => x.State);
            Map(x => x.DsmStatusDisplay).Name("DSM Status");
            Map(x => x.DbmStatusDisplay).Name("DBM Status");
        }
    }
}
