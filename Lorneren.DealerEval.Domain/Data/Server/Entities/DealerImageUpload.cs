/*
 * Staging row for dealer photo uploads, grouped by SessionId and tied to a DealerId. It holds
 * optional id, content, type, name and size for a large photo and for a small one.
 */
using System;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class DealerImageUpload
{
    public int DealerImageUploadId { get; set; }

    public Guid SessionId { get; set; }

    public int DealerId { get; set; }

    /// <summary>
    /// Both photo groups are nullable, so a row can carry only one of the two photos.
    /// </summary>
    public Guid? PhotoLargeId { get; set; }

    public string? PhotoLargeContent { get; set; }

    public string? PhotoLargeContentType { get; set; }

    public string? PhotoLargeFileName { get; set; }

    public long? PhotoLargeSize { get; set; }

    public Guid? PhotoSmallId { get; set; }

    public string? PhotoSmallContent { get; set; }

    public string? PhotoSmallContentType { get; set; }

    public string? PhotoSmallFileName { get; set; }

    public long? PhotoSmallSize { get; set; }
}
