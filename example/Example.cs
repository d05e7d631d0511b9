using System;
using LoginBridge;

namespace Example
{
    /// <summary>
    /// Does what a COM caller of KGnLogcrBD.KGnLogcr does: Example.exe host port user password.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Arguments are host, port, user and password in that order; fewer than four throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static void Main(string[] args)
        {
            var client = new KGnLogcr();
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            int result = client.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + Text(dataOut) + " " + error);
            // A result of 1 means sign-in failed, and later calls would be refused, so the client
            // is disposed and the run stops here.
            if (result == 1)
            {
                client.Dispose();
                return;
            }
            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            // BuscarPathProgramaArreglo builds its paths from the company set here, so this call
            // must come first.
            client.AsignaEmpresa(new object[] { "EMPRESA1" });
            client.BuscarPathProgramaArreglo(new object[] { "NOMINA", "PERSONAL" }, "/modo=1", "A", args[2], out dataOut);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Text(dataOut));
            result = client.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + result + " " + Text(dataOut) + " " + error);
            Midas.IAppServer appServer = client;
            int recsOut;
            // Params and OwnerData are passed by ref as object, so the array is held in an object
            // variable.
            object parameters = new object[] { "P1", 7 }, ownerData = "";
            object records = appServer.AS_GetRecords("dspEmpleados", 10, out recsOut, 0, "SELECT * FROM EMPLEADOS", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + records + " RecsOut=" + recsOut);
            client.Dispose();
        }

        static string Text(object value)
        {
            // Arrays print element by element. Any other value goes through Convert.ToString,
            // which gives "" for null.
            return value is object[] items ? "[" + string.Join(", ", items) + "]" : Convert.ToString(value);
        }
    }
}
