/*
 * Holds the update handler path prefix and the names of three operations.
 */
namespace ALBELOR.Updater;

public static class Constants
{
    public const string HandlerPrefix = "/update/";
    
    public const string ListFiles = "ListFiles";
    public const string EnumFiles = "EnumFiles";
    public const string Reload = "Reload";
}
