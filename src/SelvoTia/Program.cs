using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Globalization;

namespace SelvoTia
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Mono's X input-method code crashes when windows are made on several threads, as LoadingDialog does
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Imposto la cultura della piattaforma de, it, fr, ecc.
            string fileLang = Path.Combine(Application.StartupPath, "culture.cfg");
            // The culture is set before any form is built so resource lookups and formatting use
            // it. Only the first line is read, and it must be a valid culture name such as "it" or
            // "de"; an empty file or unknown name throws here before any window opens.
            if (File.Exists(fileLang))
            {
                string[] line = File.ReadAllLines(fileLang);
                CultureInfo culture = new CultureInfo(line[0]);
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            string[] commandLine  = System.Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable at index 0, so Length > 2 means both a task
            // and its argument were given, as in "SelvoTia.exe client agent". With fewer arguments
            // the program exits silently.
            if (commandLine.Length > 2)
            {            
                string task = commandLine[1];
                switch (task)
                {
                    case "registration":
                        // Lancio la registrazione con la chiave se è presente e non è ancora stata registrata con successo
                        if (commandLine[2] != String.Empty)
                        {
                            // The setting is compared with the literal "false"; any other value,
                            // including "False", skips the form and exits.
                            if (SelvoTiaConfig.CustomerRegistered == "false")
                            {
                                // The key is stored before the form opens so the form can read it
                                // from the config.
                                SelvoTiaConfig.CustomerKeyCode = commandLine[2];

                                // Avvio form registrazione
                                Application.Run(new SelvoTiaRegistrationForm());
                            }
                            break;
                        }
                        else
                        {
                            Console.Out.WriteLine("ERROR: invalid number of params, need key id for registration task");
                            break;
                        }
                    case "client":
                        // Avvio la finestra dei ticket del cliente o dell'agente
                        if (commandLine[2] == "customer")
                        {
                            // The customer authenticates with email as username and key code as
                            // password; the agent branch does the same with its own settings.
                            Application.Run(new SelvoTiaClientForm(new SelvoTiaRestFuncs(SelvoTiaConfig.CustomerEmail, SelvoTiaConfig.CustomerKeyCode, SelvoTiaRestFuncs.UserType.Customer, SelvoTiaConfig.CustomerServer, SelvoTiaConfig.CustomerCache)));
                        }
                        else if (commandLine[2] == "agent")
                        {
                            Application.Run(new AgentMainForm(new SelvoTiaRestFuncs(SelvoTiaConfig.AgentEmail, SelvoTiaConfig.AgentKeyCode, SelvoTiaRestFuncs.UserType.Agent, SelvoTiaConfig.AgentServer, SelvoTiaConfig.AgentCache)));
                        }
                        else
                        {
                            Console.Out.WriteLine("ERROR: invalid params, need customer or agent for client task");
                        }
                        break;
                    default:
                        Console.Out.WriteLine("ERROR: invalid number of params, no task provided");
                        break;
                }
            }
            else
            {
                // Chiudo se non ci sono parametri cmd line 
                return;
            }
        }
    }
}
