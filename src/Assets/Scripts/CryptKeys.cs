/// <summary>
/// Holds a key string and an IV string as compile-time constants.
/// </summary>
public class CryptKeys {

    public const string keyString = "KEY_PLACEHOLDER_";
    
    public const string ivString = "IV_PLACEHOLDER__";
}
