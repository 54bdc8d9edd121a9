/*
 * Binds the DataProtection section. Both the blob-storage and key-vault parts are nullable, so
 * either may be absent. The nested classes carry no [Required] attributes.
 */
namespace Lorneren.DealerEval.Application.Configuration;

public class DataProtectionConfiguration
{
    public const string SectionName = "DataProtection";

    public DataProtectionBlobStorageConfiguration? BlobStorage { get; set; }
    
    public DataProtectionKeyVaultConfiguration? KeyVault { get; set; }
}

public class DataProtectionBlobStorageConfiguration
{
    public string ConnectionString { get; set; } = null!;
    
    public string ContainerName { get; set; } = null!;
    
    public string BlobName { get; set; } = null!;
}

public class DataProtectionKeyVaultConfiguration
{
    public string KeyIdentifier { get; set; } = null!;
}
