/*
 * Manages Windows services by name and runs console commands. Every service lookup goes through
 * GetService, which scans the services on the machine, and IsExist, StartService and StopService
 * build on it. Start and stop wait up to 10 seconds for the target state and report failure as
 * false instead of throwing. InstallService and UnInstallService run the installers in an assembly
 * file only when the service is missing or present, in that order, and rethrow failures as a plain
 * Exception holding the original message. RunCommand starts a hidden process and judges success by
 * whether it wrote anything to standard error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ServiceProcess;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;

namespace Jalvotia.Helper
{
    public class ServiceHelper
    {
        #region 服务管理
        /// <summary>
        /// 查找windows服务 - 获取服务控制器
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static ServiceController GetService(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController s in services)
            {
                // The name must match exactly, case included; the first match is returned and null
                // means no such service.
                if (s.ServiceName == serviceName)
                {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// 判断服务是否存在
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool IsExist(string serviceName)
        {
            return GetService(serviceName) != null;
        }

        /// <summary>
        /// 启动windows服务服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool StartService(string serviceName)
        {
            bool isSuccessful = true;
            ServiceController s = GetService(serviceName);
            if (s != null)
            {
                // A service that is already running counts as success, and nothing is done.
                if (s.Status != ServiceControllerStatus.Running)
                {
                    try
                    {
                        TimeSpan span = TimeSpan.FromMilliseconds(10000);//10s

                        s.Start();
                        // If the service does not reach Running within 10 seconds, WaitForStatus
                        // throws; the catch turns that into false even though the service may
                        // still start later.
                        s.WaitForStatus(ServiceControllerStatus.Running, span);
                    }
                    catch
                    {
                        isSuccessful = false;
                    }
                }
            }
            else
                isSuccessful = false;
            return isSuccessful;
        }

        /// <summary>
        /// 停止windows服务服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool StopService(string serviceName)
        {
            bool isSuccessful = true;
            ServiceController s = GetService(serviceName);
            if (s != null)
            {
                // A service that is already stopped counts as success, and nothing is done.
                if (s.Status != ServiceControllerStatus.Stopped)
                {
                    try
                    {
                        TimeSpan span = TimeSpan.FromMilliseconds(10000);//10s

                        s.Stop();
                        s.WaitForStatus(ServiceControllerStatus.Stopped, span);
                    }
                    catch
                    {
                        isSuccessful = false;
                    }
                }
            }
            else
                isSuccessful = false;
            return isSuccessful;
        }

        /// <summary>
        /// 安装并启动服务
        /// </summary>
        /// <param name="stateSaver"></param>
        /// <param name="filepath"></param>
        /// <param name="serviceName"></param>
        public static void InstallService(IDictionary stateSaver, string filepath, string serviceName)
        {
            try
            {
                // If the service already exists, the method returns without installing or starting
                // anything.
                if (!IsExist(serviceName))
                {

                    // The controller only holds the name here; it is first used by Start, after
                    // installation.
                    ServiceController service = new ServiceController(serviceName);

                    AssemblyInstaller installer = new AssemblyInstaller();
                    installer.UseNewContext = true;
                    installer.Path = filepath;
                    // Install records its state in stateSaver and Commit reads it back, so both
                    // calls must get the same dictionary.
                    installer.Install(stateSaver);
                    installer.Commit(stateSaver);
                    installer.Dispose();

                    // A failure to start the new service is wrapped by the catch below, just as an
                    // install failure is.
                    service.Start();
                }
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept; its type and stack trace are
                // lost.
                throw new Exception("installServiceError\n" + ex.Message);
            }
        }

        /// <summary>
        /// 卸载windows服务
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="serviceName"></param>
        public static void UnInstallService(string filepath, string serviceName)
        {
            try
            {
                // If the service is not installed, nothing is done.
                if (IsExist(serviceName))
                {
                    AssemblyInstaller installer = new AssemblyInstaller();
                    installer.UseNewContext = true;
                    installer.Path = filepath;
                    // No saved install state is passed to the uninstall.
                    installer.Uninstall(null);
                    installer.Dispose();
                }
            }
            catch (Exception ex)
            {

                throw new Exception("unInstallServiceError\n" + ex.Message);
            }

        }

        /// <summary>
        /// 执行命令符
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static bool RunCommand(string fileName, string command, out string msg)
        {
            bool success = false;
            msg = "";
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName, command);
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardError = true;
                // Standard output is redirected and read alongside standard error, so a command
                // that writes a lot of output does not block.
                processStartInfo.RedirectStandardOutput = true;
                // Standard output is decoded as GBK.
                processStartInfo.StandardOutputEncoding = Encoding.GetEncoding("gbk");
                processStartInfo.CreateNoWindow = true;

                using (Process process = Process.Start(processStartInfo))
                {
                    // No OutputDataReceived handler is attached, so output lines are read and
                    // dropped; only standard error can reach msg.
                    process.BeginOutputReadLine();
                    // Blocks until the process closes its error stream. Success means that stream
                    // was empty, and the exit code is not checked.
                    string error = process.StandardError.ReadToEnd();
                    if (string.IsNullOrEmpty(error))
                        success = true;
                    else
                    {
                        success = false;
                        msg = error;
                    }
                }
            }
            catch (Exception ex)
            {
                // Startup failures, such as a file that cannot be found, end up in msg.
                success = false;
                msg = ex.Message;
            }
            return success;
        }

        /// <summary>
        /// 执行cmd命令符
        /// </summary>
        /// <param name="command"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool RunCmdCommand(string command, out string msg)
        {
            msg = "";
            // The command is passed to cmd.exe as its argument list, so it needs a switch such as
            // /c for cmd to run it and exit.
            return RunCommand("cmd.exe", command, out msg);
        }

        #endregion
    }
}
