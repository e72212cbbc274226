// Short example that does a COM client's part: it creates KSoEvccs, points it at the application
// server, logs in, makes each call once with small sample data and prints each result.
// Uso: mono Cliente.exe usuario clave
using System;
using System.Linq;
using KSoEvccsBD;

namespace Cliente
{
    static class Program
    {
        /// <summary>
        /// Renders nested object arrays recursively, so { "a", { 1, 2 } } prints as {a, {1, 2}};
        /// any other value, null included, goes through Convert.ToString.
        /// </summary>
        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
        }

        /// <summary>
        /// Prints the call's name, then each result or out value in order, separated by " | ".
        /// </summary>
        static void Mostrar(string llamada, params object[] resultados)
        {
            Console.WriteLine(llamada + ": " + string.Join(" | ", resultados.Select(Texto)));
        }

        static int Main(string[] args)
        {
            // Exits with 1 when the user name or password is missing.
            if (args.Length < 2) { Console.WriteLine("Uso: Cliente.exe usuario clave"); return 1; }
            // The using block disposes kso when Main ends, and later calls on it would fail.
            using (KSoEvccs kso = new KSoEvccs())
            {
                // owner and parametros are object variables because the AS_ calls take them by ref
                // and may replace them; owner is reused across every AS_ call below.
                object salida, owner = "dueño", parametros = "nomina";
                string error;
                int cuenta;
                // Set_Appserver must come first, because a call made before it fails with a
                // NullReferenceException; ProgramLogin must follow it, because the service rejects
                // any other call from a session that has not logged in.
                kso.Set_Appserver(args[0], args[1]);
                Mostrar("ProgramLogin", kso.ProgramLogin(new object[] { args[0], args[1] }, out salida, out error), salida, error);
                Mostrar("Generic", kso.Generic(new object[] { "Consulta", 7 }, out salida), salida);
                Mostrar("BuscarFechaServidor", kso.BuscarFechaServidor());
                // ActualizarSalidas and AsignaEmpresa return nothing, so only the value that was
                // sent is printed.
                kso.ActualizarSalidas("NM001");
                Mostrar("ActualizarSalidas", "NM001");
                kso.BuscarPathProgramaArreglo(new object[] { "nomina", "contab" }, "-p", "A", args[0], out salida);
                Mostrar("BuscarPathProgramaArreglo", salida);
                Mostrar("GenerarRMT", kso.GenerarRMT(new object[] { "RMT", 2026 }));
                kso.AsignaEmpresa(new object[] { "001" });
                Mostrar("AsignaEmpresa", "001");
                Mostrar("EjecutarSQL", kso.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM EMPLEADOS" }, out salida, out error), salida, error);
                Mostrar("AS_GetParams", kso.AS_GetParams("Empleados", ref owner));
                Mostrar("AS_GetRecords", kso.AS_GetRecords("Empleados", 10, out cuenta, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref owner), cuenta, parametros);
                Mostrar("AS_DataRequest", kso.AS_DataRequest("Nomina", new object[] { "periodo", 12 }));
                Mostrar("AS_RowRequest", kso.AS_RowRequest("Empleados", "fila 3", 1, ref owner));
                Mostrar("AS_ApplyUpdates", kso.AS_ApplyUpdates("Empleados", new byte[] { 1, 2, 3 }, 0, out cuenta, ref owner), cuenta);
                // parametros is reset here because AS_GetRecords took it by ref and may have
                // replaced it.
                parametros = "ciclo 1";
                // AS_Execute returns its answer only through parametros.
                kso.AS_Execute("Nomina", "LIQUIDAR", ref parametros, ref owner);
                Mostrar("AS_Execute", parametros);
                Mostrar("AS_GetProviderNames", kso.AS_GetProviderNames());
            }
            return 0;
        }
    }
}
