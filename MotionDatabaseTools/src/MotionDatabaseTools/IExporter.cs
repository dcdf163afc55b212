/*
 * Declares contracts for export, import and signature injection; exporters and importers also
 * expose a history string through IHistory.
 */
namespace MotionDatabaseTools
{
    public interface IExporter : IHistory
    {
        string Export();
    }

    public interface IHistory
    {
        string GetHistory();
    }

    public interface IImporter : IHistory
    {
        /// <summary>
        /// Import takes the CMF text plus callbacks for duplicates, ushort progress reports and
        /// errors.
        /// </summary>
        void Import(string cmfText, System.Func<string, bool> duplicateFoundCallback, System.Action<ushort> reportProgressCallback, System.Func<string, bool> reportErrorCallback);
    }

    public interface ISignatureInjector
    {
        string InjectSignatures(string cmfText);
    }
}
