/*
 * Optional content headers stored with an uploaded blob, such as text/csv.
 */
namespace Lorneren.DealerEval.Application.Services.Models
{
    public class BlobHeaders
    {
        public string? ContentType { get; set; }

        public string? ContentDisposition { get; set; }
    }
}
