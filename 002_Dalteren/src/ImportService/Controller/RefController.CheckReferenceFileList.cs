/*
 * Extends the partial RefController class with one public static, parameterless method whose body
 * is empty, so a call returns at once.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using CsvHelper;
using System.Timers;
using System.Management;
using System.Net.Sockets;
using LiteDB;
using log4net;
using NLog;
using Logger = NLog.Logger;
using Renci.SshNet;
using LogManager = NLog.LogManager;

namespace ImportService.Controller
{
    public partial class RefController
    {
                /// <summary>
                /// Reads and changes no state, so callers need no setup or call order.
                /// </summary>
                public static void CheckReferenceFileList()
        {
        }        
    }
}
