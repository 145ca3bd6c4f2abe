// Output 的日志记录器从程序目录下的 log4net.config 读取配置
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config", Watch = true)]
