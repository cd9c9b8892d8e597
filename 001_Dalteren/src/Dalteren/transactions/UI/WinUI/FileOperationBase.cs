/*
 * Loads and saves one object of type T as XML at the path a subclass supplies, using
 * XmlSerializer. Both operations report through a FileOperationResult instead of throwing: any
 * exception becomes IsSucess false.
 */
namespace Dalteren.transactions.UI.WinUI
{

    public abstract class FileOperationBase<T>
    {
        protected abstract string FilePath { get; }
        protected abstract Models.FileFormat FileFormat { get; }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual FileOperationResult<T> LoadFileData()
        {
            var result = new FileOperationResult<T>();
            try
            {
                // A missing file leaves IsSucess false and Result at default(T), so by the flag
                // alone it looks the same as a failed read.
                if (System.IO.File.Exists(FilePath))
                {
                    var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    // FileMode.Open takes an exclusive-read lock by default; the stream is closed
                    // on every path, including a deserialize failure.
                    using (var fileStreamObj = new System.IO.FileStream(FilePath, System.IO.FileMode.Open))
                    {
                        result.Result = (T)xmlSerializer.Deserialize(fileStreamObj);
                        fileStreamObj.Close();
                    }
                    // Set only after deserialization completes, so a partly read file never
                    // reports success.
                    result.IsSucess = true;
                }
            }
            catch (System.Exception)
            {
                result.IsSucess = false;
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual FileOperationResult<T> SaveFileData(T dataToBeSaved)
        {
            FileOperationResult<T> result = new FileOperationResult<T>();
            try
            { 
                // Only the application data folder is created; if FilePath lies in another missing
                // folder, opening the stream throws and the result is IsSucess false.
                if (!System.IO.Directory.Exists(Helpers.Constants.ApplicationPaths.ApplicationDataPath))
                {
                    System.IO.Directory.CreateDirectory(Helpers.Constants.ApplicationPaths.ApplicationDataPath);
                }

                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                // FileMode.Create truncates an existing file, so the old contents are gone once
                // the stream opens.
                var fileStreamObj = new System.IO.FileStream(FilePath, System.IO.FileMode.Create);
                xmlSerializer.Serialize(fileStreamObj, dataToBeSaved);
                fileStreamObj.Close();
                result.IsSucess = true;
            }
            catch (System.Exception ex)
            {
                result.IsSucess = false;
            }
            return result;
        }
    }
}
