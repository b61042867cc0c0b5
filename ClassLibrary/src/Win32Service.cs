/*
 * Wraps one Windows service, found by its service name, to check whether it exists or runs, to
 * start and stop it, and to read or write its startup mode, image path and description. Status and
 * control calls go through a ServiceController, which is created again on each call whenever the
 * name-based constructor left it null. Startup mode, image path and description are read and
 * written directly in the service's key under
 * HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services. start and stop can rewrite the startup
 * mode first, then poll once a second until the pending state ends.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;

// 操作服务的类
namespace ClassLibrary
{
    //下面一个参数主要用来描述现在服务是处于启动中，还是关闭中，还是运行中，根据后面的操作程序会去进行控制服务
    // 关闭过程中的服务是无法用程序启动的，启动状态等待启动过程结束后可以手动关闭，关闭过程中无法启动
    // 启动过程中无法关闭，关闭过程中无法启动
    public class Win32Service
    {
        /// <summary>
        /// 服务持续状态值
        /// </summary>
        public enum SERVICE_STATE
        {
            /// <summary>
            /// Values equal the status numbers Windows reports for a service and those of
            /// ServiceControllerStatus; Running is 4 in both.
            /// </summary>
            SERVICE_STOPPED = 0x00000001,
            SERVICE_START_PENDING = 0x00000002,
            SERVICE_STOP_PENDING = 0x00000003,
            SERVICE_RUNNING = 0x00000004,
            SERVICE_CONTINUE_PENDING = 0x00000005,
            SERVICE_PAUSE_PENDING = 0x00000006,
            SERVICE_PAUSED = 0x00000007,
        }
        //启动类型
        public enum SERVICE_START
        {
            /// <summary>
            /// Values are the numbers Windows stores in a service's Start registry value, so
            /// getStartupMode and setServiceStartupMode cast between this enum and that integer.
            /// </summary>
            SERVICE_BOOT_START = 0x00000000, //init Kernel system systemLoad
            SERVICE_SYSTEM_START = 0x00000001,//automatic Auto system 自动启动
            SERVICE_AUTO_START = 0x00000002,//automatic Auto 自动启动
            SERVICE_DEMAND_START = 0x00000003, //manual user Manual 手动启动
            SERVICE_DISABLED = 0x00000004,  //disable
        }
        /// <summary>
        /// Set by both constructors; the registry methods build their key path from it even when
        /// service is null.
        /// </summary>
        string serviceName;
        System.ServiceProcess.ServiceController service;

        /// <summary>
        ///  得到所有服务列表
        /// </summary>
        /// <returns>服务列表</returns>
        public static List<Win32Service> getServiceList()
        {
            List<Win32Service> services = new List<Win32Service>();
            ServiceController[] cons = ServiceController.GetServices();

            foreach (ServiceController service in cons)
            {
                services.Add(new Win32Service(service));
            }

            return services;
        }
        /// <summary>
        ///  得到服务名包含指定字符串的服务列表
        /// </summary>
        /// <returns>相关服务列表</returns>
        public static List<Win32Service> getServiceList(string subString)
        {
            List<Win32Service> services = new List<Win32Service>();
            ServiceController[] cons = ServiceController.GetServices();

            foreach (ServiceController service in cons)
            {
                // Case-insensitive substring match on the service name, not the display name:
                // "SPOOL" matches "Spooler", and an empty string matches every service.
                if (service.ServiceName.IndexOf(subString, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    services.Add(new Win32Service(service));
                }
            }
            return services;
        }

        #region 构造函数

        /// <summary>
        /// 用服务名字初始化操作
        /// </summary>
        /// <param name="serviceName">服务名字</param>
        public Win32Service(string serviceName)
        {
            this.serviceName = serviceName;
            try
            {
                // The ServiceController constructor does not check that the service exists; only a
                // malformed name throws here, which leaves service null.
                service = new ServiceController(serviceName);
            }catch(Exception){
            }
        }

        /// <summary>
        /// 用服务控制类初始化操作
        /// </summary>
        /// <param name="service">ServiceController</param>
        public Win32Service(ServiceController service)
        {
            this.service = service;
            this.serviceName = service.ServiceName;
        }

        #endregion

        #region 以下是操作服务的常用函数

        /// <summary>
        /// 判断指定服务是否运行
        /// </summary>
        /// <returns></returns>
        public bool isRunning()
        {
            try
            {
                if (service == null)
                    service = new ServiceController(serviceName);
                // ServiceController caches Status, so Refresh fetches the current state; pending,
                // paused and stopped states, a missing service or any error all return false.
                service.Refresh();
                if (service.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 服务是否存在
        /// </summary>
        /// <returns></returns>
        public bool isExists()
        {
            try
            {
                if (service == null)
                    service = new ServiceController(serviceName);
                // Reading ServiceName makes ServiceController look the service up, which throws
                // when no service has that name, so reaching the return means it exists.
                string name=service.ServiceName;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 指定的服务开始
        /// </summary>
        public void start(bool setStartFlag, bool waitTillStartFinished)
        {
            // The startup mode is written outside the try, so a registry failure reaches the
            // caller, and the mode stays Automatic even if the start below fails.
            if (setStartFlag)
                setServiceStartupMode(SERVICE_START.SERVICE_AUTO_START);
            try
            {
                if (service == null)
                    service = new ServiceController(serviceName);
                // Start throws when the service is already running or cannot start; the catch
                // below ignores this, so the caller gets no signal either way.
                service.Start();
                if (waitTillStartFinished)
                {
                    service.Refresh();
                    // Polls once a second for as long as the status reads StartPending, and
                    // returns once it becomes anything else, including Stopped.
                    while (service.Status == ServiceControllerStatus.StartPending)
                    {
                        System.Threading.Thread.Sleep(1000);
                        service.Refresh();
                    }
                }
            }
            catch (Exception)
            {
                //什么都不做
            }
        }

        /// <summary>
        /// 指定的服务停止
        /// </summary>
        public void stop(bool setStartFlag, bool waitTillStopFinished)
        {
            if (setStartFlag)
                setServiceStartupMode(SERVICE_START.SERVICE_DEMAND_START);
            try
            {
                if(service==null)
                    service = new ServiceController(serviceName);
                service.Stop();
                if (waitTillStopFinished)
                {
                    service.Refresh();
                    // Waits only while the status is StopPending; when Stop throws, the loop is
                    // never reached.
                    while (service.Status == ServiceControllerStatus.StopPending)
                    {
                        System.Threading.Thread.Sleep(1000);
                        service.Refresh();
                    }
                }
            }
            catch (Exception)
            {
                //什么都不做
            }
        }

        /// <summary>
        /// 得到服务的自动启动的设置状态（是否在下一次启动的时候扬帆起航！）
        /// </summary>
        /// <returns>服务的属性</returns>
        public SERVICE_START getStartupMode()
        {
            RegistryKey r = Registry.LocalMachine;
            RegistryKey regKey = r.OpenSubKey(@"system\currentcontrolset\services\" + serviceName);
            // Reads the Start value back as text and parses it, so a stored 3 returns
            // SERVICE_DEMAND_START; registry value names are case-insensitive, so "start" finds
            // it.
            string value = regKey.GetValue("start").ToString();
            return (SERVICE_START)Convert.ToInt32(value);
        }

        /// <summary>
        /// 得到服务的路径（我一般都是通过服务的启动路径来得到各项服务局部变量值）
        /// </summary>
        /// <returns>得到服务的路径</returns>
        public string getServiceImagePath()
        {
            RegistryKey r = Registry.LocalMachine;
            RegistryKey regKey = r.OpenSubKey(@"system\currentcontrolset\services\" + serviceName);
            // GetValue expands environment variables in an expandable string by default, so a
            // stored %SystemRoot% path comes back in full; any command-line arguments stay in the
            // text.
            return regKey.GetValue("ImagePath").ToString();
        }

        /// <summary>
        /// 得到服务的描述信息
        /// </summary>
        /// <returns>得到服务的描述信息</returns>
        public string getServiceDescription()
        {
            RegistryKey r = Registry.LocalMachine;
            RegistryKey regKey = r.OpenSubKey(@"system\currentcontrolset\services\" + serviceName);
            return regKey.GetValue("Description", "").ToString();
        }

        /// <summary>
        /// 得到服务名字
        /// </summary>
        /// <returns>得到服务名字</returns>
        public string getServiceName()
        {
            return serviceName;
        }

        /// <summary>
        /// 设置服务的启动状态（自动启动/手动启动/禁用）
        /// 注意：禁用在.Net framework 里面并未直接实现，这里是直接操作服务的启动注册表键值
        /// 实现了禁止其他程序再启动该服务的功能
        /// </summary>
        /// <param name="serviceStartupMode">设置值参考枚举值：SERVICE_START</param>
        public void setServiceStartupMode(SERVICE_START serviceStartupMode)
        {
            RegistryKey r = Registry.LocalMachine;
            // Passing an int makes SetValue write a DWORD; the number comes straight from the
            // enum, so SERVICE_DISABLED writes 4.
            RegistryKey regKey = r.CreateSubKey(@"system\currentcontrolset\services\" + serviceName);
            //1－kernel 0 - boot 2-auto 3-by manual
            regKey.SetValue("start", (int)serviceStartupMode);
        }

        /// <summary>
        /// 设置服务的描述
        /// </summary>
        /// <param name="serviceDescription">服务的描述</param>
        public void setServiceDescription(string serviceDescription)
        {
            RegistryKey r = Registry.LocalMachine;
            RegistryKey regKey = r.CreateSubKey(@"system\currentcontrolset\services\" + serviceName);
            regKey.SetValue("Description", serviceDescription);
        }
        #endregion
    }
}
