namespace SyvoDor.Common
{
    /// <summary>
    /// The widget's limits and the texts of the messages it shows when a selection breaks them.
    /// </summary>
    public static class Constants
    {
        public const int MaximumFileCount = 10;

        public const string ErrorText = "Error";

        public const string FileCountExceededErrorText = "Too many files";
        public static readonly string FileCountExceededMsg = $"You can send at most {MaximumFileCount} files at a time.";

        public const string FileSizeExceededErrorText = "Files too large";
        public const string FileSizeExceededMsg = "The files you send at one time must be smaller than 64 MB together.";

        public const string MsgBoxHeaderForExtensionsInvalid = "Invalid file type";
        public const string MsgBoxMessageForExtensionsInvalidSame = "The files you send at one time must all have the same extension.";
    }
}
