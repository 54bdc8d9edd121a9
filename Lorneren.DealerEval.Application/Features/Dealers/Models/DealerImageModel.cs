/*
 * Holds one dealer image: its identifier, content type, content as a string, file name and size.
 */
namespace Lorneren.DealerEval.Application.Features.Dealers.Models;

public class DealerImageModel
{
    public Guid ImageId { get; set; }
    public string? ContentType { get; set; }
    public string? Content { get; set; }
    public string? FileName { get; set; }
    public long Size { get; set; }
}
