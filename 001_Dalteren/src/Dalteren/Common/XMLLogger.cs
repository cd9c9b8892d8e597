/*
 * Turns objects of one type, fixed when the instance is built, into XML files and back using a
 * single XmlSerializer. Write overwrites the target file in UTF-8. Both Read overloads log a
 * failure and return null rather than throwing. Start, Close and Shutdown do nothing.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace Dalteren.Common
{
    /// <summary>
    /// XML序列化操作
    /// </summary>
    class XMLLogger : IBaseService
    {
        private SystemLogger logger ;
        private XmlSerializer xmlSerializer;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="type">序列化类型</param>
        public XMLLogger(Type type)
        {
            logger = SystemLogger.getLogger(typeof(XMLLogger));
            // The serializer is bound to this type, so objects of any other type fail and fall
            // into the catch blocks of Write and Read.
            xmlSerializer = new XmlSerializer(type);
        }


        //将对象写入文件
        public void Write(Object obj, String file)
        {
            try
            {
                // false means an existing file is overwritten rather than appended to.
                TextWriter mywriter = new StreamWriter(file, false, Encoding.UTF8);
                xmlSerializer.Serialize(mywriter, obj);
                mywriter.Close();
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }


        //从文件读取对象
        public Object Read(String file)
        {
            FileStream filestream = null;
            int count = 0;

            // Up to three attempts. After each failure the error is logged and the thread sleeps
            // 500 ms, so a file that never reads costs about 1.5 seconds before null is returned.
            while(count < 3)
            {
                count++;
                try
                {
                    // FileShare.ReadWrite lets the file be opened even while another handle has it
                    // open for writing.
                    filestream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    filestream.Position = 0;

                    return xmlSerializer.Deserialize(filestream);
                }
                catch (Exception e)
                {
                    logger.Error("读取数据文件错误:" + file);
                    logger.Error(e);

                    Thread.Sleep(500);
                }
                finally
                {
                    // finally also runs after a successful Deserialize, so the stream is closed
                    // once the result has been taken.
                    if (filestream != null)
                    {
                        filestream.Close();
                    }
                }
            }

            return null;
        }

        public Object Read(Stream stream)
        {
            StreamReader reader = null;

            try
            {
                // Closing the reader in finally also closes the caller's stream, so the stream
                // cannot be reused after this call.
                reader = new StreamReader(stream);
                return xmlSerializer.Deserialize(reader);
            }
            catch (Exception e)
            {
                logger.Error("读取数据流错误");
                logger.Error(e);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return null;
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
        }

        public void Start()
        {
        }
    }
}
