/*
 * Starts the Windows Forms application. It loads icon index ranges from an XML file beside the
 * executable into GumpPicker.BaseRange, applies any saved custom Ultima Online directory, handles
 * a "-reset" switch, and may load a file named by the first command-line argument before running
 * HomeForm. If the indices cannot be loaded, the application ends before any form opens. If
 * HomeForm throws, the user is asked for the Ultima Online directory, which is saved for the next
 * launch.
 */
using System;
using System.Windows.Forms;
using SpellCaster3.Forms;
using System.Xml.Serialization;
using System.IO;
using Expand.Linq;
using Ultima;

namespace SpellCaster3
{
    static class Program
    {
        /// <summary>
        /// Volatile, so any thread reading Closing sees the write made by the exit handler.
        /// </summary>
        private static volatile bool _Closing;
        /// <summary>
        /// Becomes true once Application.ApplicationExit has fired. It can be read anywhere but set
        /// only inside this class.
        /// </summary>
        public static bool Closing
        {
            get
            {
                return _Closing;
            }
            private set
            {
                _Closing = value;
            }
        }

        /// <summary>
        /// Throws FileNotFoundException when the XML file is missing, so Main can show that message
        /// before exiting.
        /// </summary>
        private static void LoadBaseRange()
        {
            string fullPath = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "ValidIconImageIndices.xml";

            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException("Attenzione, il file degli indici delle immagini non è stato trovato");
            }

            using (StreamReader reader = new StreamReader(fullPath, System.Text.Encoding.UTF8))
            {
                XmlSerializer x = new XmlSerializer(typeof(RangeCollection));
                GumpPicker.BaseRange = x.Deserialize(reader) as RangeCollection;
            }
        }

        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Subscribed before any other step, so the Closing flag is set however the application
            // ends.
            Application.ApplicationExit += Application_ApplicationExit;

            //precaricamento
            try
            {
                // Both catch blocks return, so no later step runs without GumpPicker.BaseRange
                // loaded.
                LoadBaseRange();
            }
            catch (FileNotFoundException ex)
            {
                ErrorForm.Show(ex.Message + "\nL'applicazione verrà terminata", ex);
                return;
            }
            catch (Exception ex)
            {
                ErrorForm.Show("L'applicazione verrà terminata", ex);
                return;
            }

            //per accedere alle informazioni delle texture devo individuare la cartella
            //di ultima online
            try
            {
                // An empty or whitespace-only setting skips the call entirely.
                if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.CustomUltimaOnlineDirectory))
                {
                    Ultima.Client.SetUltimaOnlineDirectory(Properties.Settings.Default.CustomUltimaOnlineDirectory);
                }
            }
            catch (InvalidOperationException)
            {
                // A rejected saved directory is cleared and saved, so the next launch does not
                // fail on it again.
                Properties.Settings.Default.CustomUltimaOnlineDirectory = "";
                Properties.Settings.Default.Save();
                ErrorForm.Show("La directory di Ultima Online selezionata non è valida, valore resettato", null);
            }

            if (Environment.GetCommandLineArgs().Length > 1)
            {
                string arg = Environment.GetCommandLineArgs()[1];

                // "-reset" is checked first and returns, so it is never passed to
                // SpellCasterManager.Load below.
                if (arg == "-reset")
                {
                    //reset opzioni e chiusura
                    Properties.Settings.Default.Reset();
                    Properties.Settings.Default.Save();

                    MessageBox.Show("Valori delle opzioni resettate, chiusura applicazione in corso", "Informazione", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }


            if (Environment.GetCommandLineArgs().Length>1)
            {
                string arg = Environment.GetCommandLineArgs()[1];

                try
                {
                    // Any other first argument is treated as a file to load. On either failure,
                    // LoadMinimized is set to false before HomeForm runs.
                    SpellCasterManager.Load(arg, true);

                }
                catch (FileNotFoundException)
                {
                    ErrorForm.Show("File non valido o non trovato", null);
                    SpellCasterManager.LoadMinimized = false;
                }
                catch (Exception ex)
                {
                    ErrorForm.Show("Apertura del file fallita probabilmente per un formato errato", ex);
                    SpellCasterManager.LoadMinimized = false;
                }
            }

            try
            {
                // Exceptions that escape HomeForm's message loop are caught here. Main then ends
                // after the directory prompt.
                Application.Run(new HomeForm());
            }
            catch (Exception ex)
            {
                ErrorForm.ShowDefaultErrorBox("Errore grave, l'applicazione verrà terminata\n\n" +
                    "Il problema potrebbe essere legato all'impossibilità di rintracciare la directory di Ultima Online. " +
                    "Selezionare quella corretta nella prossima finestra di dialogo per favore." + ex.ToString());

                try
                {
                    //chiedi dove trovare ultima online
                    Tuple<DialogResult, string> result = ChooseUoDirectoryForm.Show(null, null);

                    // The chosen path is saved only when the dialog returns OK. It takes effect on
                    // the next start, because Main returns after this block.
                    if (result.Item1 == DialogResult.OK)
                    {
                        //salva il custom path
                        Properties.Settings.Default.CustomUltimaOnlineDirectory = result.Item2;
                        Properties.Settings.Default.Save();
                    }
                }
                catch (Exception ex2)
                {
                    // Last-resort report if the directory dialog itself fails. Nothing else runs
                    // afterwards.
                    ErrorForm.ShowDefaultErrorBox("Se viene visualizzato questo messaggio, si è verificato un errore irreversibile. "+
                        "Contattare il programmatore per informazioni a riguardo." + ex2.ToString());
                }
            }

        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Writes the backing field directly rather than going through the private setter.
            _Closing = true;
        }


    }
}
