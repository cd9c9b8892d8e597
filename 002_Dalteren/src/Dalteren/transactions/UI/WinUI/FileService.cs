/*
 * Loads and saves an object of type T as an XML file through XmlSerializer, with each subclass
 * supplying the file path. Neither operation throws. The outcome comes back in a
 * FileOperationResult, and any exception becomes IsSucess = false.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using Dalteren.transactions.UI.WinUI.Helpers;
using Telerik.Windows.Controls;
using CsvHelper;
using Dalteren.transactions.UI.WinUI.Models;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Dalteren.transactions.UI.WinUI
{
    public abstract class FileOperationBase<T>
    {
        protected abstract string FilePath { get; }

        /// <summary>
        /// The load and save methods below use XML whatever this value is.
        /// </summary>
        protected abstract FileFormat FileFormat { get; }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual FileOperationResult<T> LoadFileData()
        {
            var result = new FileOperationResult<T>();
            try
            {
                // A missing file is not treated as an error, yet it still returns IsSucess false
                // with Result at default(T), the same as a failed read.
                if (File.Exists(FilePath))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    // The stream is closed on every path, including a deserialize failure.
                    using (FileStream fileStream = new FileStream(FilePath, FileMode.Open))
                    {
                        result.Result = (T)xmlSerializer.Deserialize(fileStream);
                    }
                    result.IsSucess = true;
                }
            }
            catch (Exception)
            {
                result.IsSucess = false;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual FileOperationResult<T> SaveFileData(T dataToBeSaved)
        {
            FileOperationResult<T> result = new FileOperationResult<T>();
            try
            {
                // Creates the application data folder if needed; no other folder on FilePath's
                // path is created.
                if (!Directory.Exists(Constants.ApplicationPaths.ApplicationDataPath))
                    Directory.CreateDirectory(Constants.ApplicationPaths.ApplicationDataPath);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                // FileMode.Create replaces any existing file, so a save overwrites the previous
                // contents in full.
                FileStream fileStream = new FileStream(FilePath, FileMode.Create);
                xmlSerializer.Serialize(fileStream, dataToBeSaved);
                fileStream.Close();
                result.IsSucess = true;
            }
            catch (Exception)
            {
                result.IsSucess = false;
            }
            return result;
        }
    }

    /// <summary>
    /// Pairs the outcome flag with the loaded value; Result stays default(T) after a failed load
    /// and is never set by a save.
    /// </summary>
    public class FileOperationResult<T>
    {
        public bool IsSucess { get; set; }
        public T Result { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileOperationResult()
        {
        }
    }
}
