// The desktop client's part, which a COM client does on Windows: it creates ServiceBridge and
// calls it. Usage: Example HOST PORT USER PASSWORD
using System;
using ComBridge;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Prints the call's result, then each item of datos on its own line. datos must be an
        /// object[]: any other type makes the cast throw, and null makes the foreach throw
        /// NullReferenceException.
        /// </summary>
        private static void Imprimir(string llamada, object resultado, object datos)
        {
            Console.WriteLine(llamada + ": " + resultado);
            foreach (object item in (object[])datos) Console.WriteLine("  " + item);
        }

        public static int Main(string[] args)
        {
            ServiceBridge bridge = new ServiceBridge();
            // args[0] is the host and args[1] the TCP port. If fewer than four arguments are
            // given, the program throws IndexOutOfRangeException here or at the login.
            bridge.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // Only a result of 1 counts as a failed login. In that case error holds the text to
            // show, and the program exits with 1.
            if (bridge.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            Console.WriteLine("BuscarFechaServidor: " + bridge.BuscarFechaServidor());
            Imprimir("Generic", bridge.Generic(new object[] { "empleados", 10 }, out datos), datos);
            int registros;
            object parametros = new object[] { "activo", 1 };
            object ownerData = null;
            // parametros and ownerData go by ref, so the bridge may replace them; the tests expect
            // parametros to come back as an empty string. Count -1 and Options 0 are passed as
            // given, and registros receives RecsOut.
            object registrosOut = bridge.AS_GetRecords("dspEmpleados", -1, out registros, 0, "select codigo, nombre from empleados", ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + registrosOut + " (RecsOut " + registros + ")");
            Imprimir("EjecutarSQL", bridge.EjecutarSQL(new object[] { "select count(*) from empleados" }, out datos, out error), datos);
            // After Dispose the bridge is expected to raise COMException on any further call, so
            // it comes last.
            bridge.Dispose();
            return 0;
        }
    }
}
