/*
 * Holds one text Value for a Key in a Lang.
 */
namespace SystemDb;

public class Translation
{
    public string Key { get; set; }
    public string Lang { get; set; }
    public string Value { get; set; }
}
