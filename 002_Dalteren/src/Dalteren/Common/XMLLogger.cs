/*
 * Turns objects of one type, fixed when the instance is built, into UTF-8 XML files and back using
 * XmlSerializer. Write replaces the file. Read from a path tries up to three times with a pause
 * between attempts, and Read from a stream tries once. Failures are logged and never thrown: Read
 * returns null and Write returns with nothing written. The service lifecycle methods do nothing.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace Dalteren.Common
{
    internal class XMLLogger :  IBaseService
    {
        SystemLogger logger;
        XmlSerializer xmlSerializer;

        public XMLLogger(Type type)
        {
            logger = SystemLogger.getLogger(typeof(XMLLogger));
            xmlSerializer = new XmlSerializer(type);
        }

        public void Write(Object obj, string file)
        {
            try
            {
                // false means any existing file is overwritten, not appended to.
                TextWriter tw = new StreamWriter(file, false, Encoding.UTF8);
                
                xmlSerializer.Serialize(tw, obj);

                tw.Close();
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        
       
        public object Read(string file)
        {
            FileStream fs = null;
            
            // Each failed attempt sleeps 500 ms, including the last, so a file that never reads
            // costs about 1.5 s before null comes back.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    // FileShare.ReadWrite lets the file open even while another writer still holds
                    // it.
                    fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    fs.Position = 0;
                    
                    return xmlSerializer.Deserialize(fs);
                }
                catch (Exception e)
                {
                    logger.Error("XMLLooger retry=" + file);
                    logger.Error(e);
                    Thread.Sleep(500);
                }
                finally
                {
                    // Also runs after a successful Deserialize, so the file is closed before the
                    // object goes back to the caller.
                    if (fs != null) fs.Close();
                }
            }
            return null;

        }

        public object Read(Stream stream)
        {
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(stream);
                
                return xmlSerializer.Deserialize(reader);

            }
            catch (Exception e)
            {
                logger.Error("XMLLooger Exception");
                logger.Error(e);
            }
            finally
            {
                // Closing the StreamReader also closes the caller's stream, so that stream cannot
                // be used after Read.
                if (reader != null) reader.Close();
            }
            return null;

        }


        public void Close()
        {
        }
        

        public void Shutdown() {}
        public void Start() {}
    }
}
