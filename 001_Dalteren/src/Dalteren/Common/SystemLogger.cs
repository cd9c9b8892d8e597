/*
 * Wraps one log4net ILog per type, with log4net configured once by the static constructor before
 * the first wrapper is created. Most level methods check whether their level is enabled before
 * passing anything on, and they format the message only when it will be written. Debug(object,
 * Exception), Warn(object, Exception) and both one-argument Error overloads hand straight to
 * log4net, which applies its own level check.
 */
using System;
using log4net;
using log4net.Config;

namespace Dalteren.Common
{
    /// <summary>
    /// 系统日志管理类
    /// </summary>
    public class SystemLogger
    {
        private ILog Log;
        private RSAEncryptor RSAEncryptor;

        /// <summary>
        /// 设置当前模式
        /// </summary>
        public static bool _isProdMode = true;

        /// <summary>
        /// A static constructor runs once, before getLogger can make the first instance, so
        /// configuration is in place before any ILog is fetched.
        /// </summary>
        static SystemLogger()
        {
            //读取log4net.config配置文件
            XmlConfigurator.Configure();
        }

        private SystemLogger(Type name)
        {
            Log = LogManager.GetLogger(name);
        }

        /// <summary>
        /// Each call creates a new wrapper. Several wrappers for the same type share the logger
        /// that log4net keeps for that type's name.
        /// </summary>
        public static SystemLogger getLogger(Type name)
        {
            return new SystemLogger(name);
        }

        public bool IsDebugEnabled
        {
            get
            {
                return Log.IsDebugEnabled;
            }
        }

        public bool IsInfoEnabled
        {
            get
            {
                return Log.IsInfoEnabled;
            }
        }

        public bool IsWarnEnabled
        {
            get
            {
                return Log.IsWarnEnabled;
            }
        }

        /// <summary>
        /// str is a String.Format pattern: Debug("job {0} done", 7) writes "job 7 done". Literal
        /// braces must be doubled, and formatting is skipped entirely when Debug is off.
        /// </summary>
        public void Debug(string str, params object[] args)
        {
            if ((Log.IsDebugEnabled))
            {
                Log.Debug(String.Format(str, args));
            }
        }

        public void Debug(object Object)
        {
            if ((Log.IsDebugEnabled))
            {
                Log.Debug(Object);
            }
        }

        public void Debug(object Object, Exception e)
        {
            Log.Debug(Object, e);
        }

        public void Warn(String str, object Object)
        {
            if ((Log.IsWarnEnabled))
            {
                Log.Warn(String.Format(str, Object));
            }
        }

        public void Warn(object Object)
        {
            if ((Log.IsWarnEnabled))
            {
                Log.Warn(Object);
            }
        }

        public void Warn(object Object, Exception e)
        {
            Log.Warn(Object, e);
        }

        public void Info(String str, object Object)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(String.Format(str, Object));
            }
        }

        public void Info(object Object)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(Object);
            }
        }

        public void Info(object Object, Exception e)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(Object, e);
            }
        }

        /// <summary>
        /// When Object is an Exception, two entries are written: str joined directly to the
        /// exception's message, e.g. "Load failed: " plus "timeout", then the exception itself. Any
        /// other Object is placed into str as {0}.
        /// </summary>
        public void Error(String str, object Object)
        {
            if (Log.IsErrorEnabled)
            {
                if (Object is Exception)
                {
                    Log.Error(str + ((Exception)Object).Message);
                    Log.Error(Object);
                }
                else
                {
                    Log.Error((String.Format(str, Object)));
                }
            }
        }

        /// <summary>
        /// This overload writes at Error level, so such messages are shown whenever Error is
        /// enabled.
        /// </summary>
        public void Error(object Object)
        {
            Log.Error(Object);
        }

        public void Error(Exception e)
        {
            Log.Error(e);
        }
    }
}
