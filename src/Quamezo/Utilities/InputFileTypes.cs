/*
 * Kinds of tabular input file, with Unknown as the zero default.
 */
namespace Quamezo.Utilities
{
    public enum InputFileTypes
    {
        Unknown,
        TXT,
        CSV,
        DBF,
        MDB,
        XLS
    }
}
