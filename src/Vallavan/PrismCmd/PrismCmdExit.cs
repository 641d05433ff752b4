/*
 * Lists result codes: zero is success, every failure is negative, and related failures share a
 * band of ten.
 */
namespace Vallavan.PrismCmd
{
    [global::System.Serializable]
    public enum PrismCmdExit
    {
        Ok = 0,
        GenericError = -1,
        UnrecognizedWorkspaceType = -10,
        UnsupportedWorkspaceType = -11,
        CompilationUnitParseError = -20,
        GraphTranslationError = -21
    }
}
