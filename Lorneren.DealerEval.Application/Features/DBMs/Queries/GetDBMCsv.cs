/*
 * Builds a CSV export of DBM rows as a byte array. The handler asks the mediator for a DBM search
 * with no page size or page start, sorted by name ascending, and passes the resulting items to the
 * CSV processor. The private class map sets which columns appear, their headers, and how the date
 * and zone values are turned into text.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.DBMs.Queries
{
    public static class GetDBMCsv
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
                // Both paging fields are null and the sort text is the name-sort label followed by
                // " ascending". Only the Items list of the search result is kept.
                var items = (await _mediator.Send(new SearchDBMs.Query() { PageSize = null, PageStart = null, OrderBy = DBMViewModel.NameSort.Label + " ascending" }, cancellationToken)).Items;

                // The type arguments choose the row type and the class map that sets the columns
                // and headers.
                return await _csvProcessor.WriteFileAsync<DBMViewModel, DBMViewModelCsvMap>(items, cancellationToken);
            }
        }

        private class DBMViewModelCsvMap : ClassMap<DBMViewModel>
        {
            public DBMViewModelCsvMap()
            {
                Map(x => x.FullName).Name("DBM");
                // The converter reads the row through x.Value. A login date becomes a two-digit
                // month, a two-digit day and a four-digit year, joined by slashes. A row with no
                // login date gets an empty cell.
                Map(x => x.LastLoginDateUtc).Convert(x => x.Value.LastLoginDateUtc.HasValue ? x.Value.LastLoginDateUtc.Value.ToString("MM/dd/yyyy") : string.Empty).Name("Last Login");
                // A row with no zone gets a null value instead of a zone name.
                Map(x => x.Zone).Convert(x => x.Value.Zone?.Name).Name("Zone");
                // This mapping and the next two have no Name call, so CsvHelper uses the member
                // name as the header.
                Map(x => x.Compliant);
                Map(x => x.NotCompliant);
                Map(x => x.Override);
                Map(x => x.NoRecord).Name("No Record");
            }
        }
    }
}
