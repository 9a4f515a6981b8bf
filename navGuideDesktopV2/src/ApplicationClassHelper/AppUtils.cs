/*
 * Detects a running copy of the application through two named system mutexes built from
 * Application.ProductName; the first stays referenced by a static field.
 */
namespace ApplicationClassHelper
{
    using System.Threading;
    using System.Windows.Forms;
    public static class AppUtils
    {
        static Mutex m_Mutex;

        public static bool IsOtherInstanceRunning()
        {
            string appMutex = Application.ProductName + "_MultiStartPrevent";

            m_Mutex = new Mutex(false, appMutex);

            if (m_Mutex.WaitOne(0, true))
            {
                bool createdNew;
                // createdNew is false when a mutex with this name already exists, which counts as
                // another instance.
                Mutex productMutex = new Mutex(true, Application.ProductName, out createdNew);
                return !createdNew;
            }
            else
                return true;
        }
    }
}
