/*
 * Builds the main window, calls IsNewUpdateAvailble on it, then runs its message loop.
 */
using System;
using System.Windows.Forms;

namespace Pointer {
    static class Program {
        [STAThread]
        static void Main() {
            FormMain formMain = new FormMain();
            formMain.IsNewUpdateAvailble();
            Application.Run(formMain);
        }
    }
}
