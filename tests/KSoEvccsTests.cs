using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KSoEvccsBD;
using KSoEvccsWCF;
using Xunit;

namespace Tests
{
    /// <summary>Hosts the stand-in's service on the address in the tests' App.config.</summary>
    public class Servidor : IDisposable
    {
        /// <summary>
        /// One host serves the whole test class through IClassFixture: the constructor opens it
        /// before the first test and Dispose closes it after the last.
        /// </summary>
        readonly ServiceHost host = new ServiceHost(typeof(Servicio));
        public Servidor() { host.Open(); }
        public void Dispose() { host.Close(); }
    }

    /// <summary>Holds back the stand-in's next line, and so its answer, until Sigue is set.</summary>
    class Retenida : StringWriter
    {
        public readonly ManualResetEvent Sigue = new ManualResetEvent(false);
        public override void WriteLine(string value) { Sigue.WaitOne(); }
    }

    /// <summary>
    /// Drives KSoEvccs as a COM client does: Set_Appserver builds the channel from App.config,
    /// ProgramLogin logs the session in, and every call crosses the channel to the stand-in.
    /// </summary>
    public class KSoEvccsTests : IClassFixture<Servidor>, IDisposable
    {
        /// <summary>
        /// Each test gets its own instance, so each test uses a separate channel and session.
        /// </summary>
        readonly KSoEvccs kso = new KSoEvccs();
        object salida, owner = "dueño";
        string error;
        int cuenta;

        public void Dispose() { kso.Dispose(); }

        /// <summary>
        /// Builds the channel and logs in; any test that skips this can only exercise the failure
        /// paths.
        /// </summary>
        void Ingresa()
        {
            kso.Set_Appserver("ana", "clave");
            Assert.Equal(0, kso.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
        }

        /// <summary>What the stand-in prints while the call runs: a line with the session's state.</summary>
        static string Salida(Action llamada, StringWriter texto = null)
        {
            // Console.Out is process-wide. Swapping it captures the service's output only because
            // the host runs in this process, and the finally restores the writer even when the
            // call throws.
            TextWriter antes = Console.Out;
            // A caller may pass its own writer, such as Retenida, in place of a plain
            // StringWriter.
            texto = texto ?? new StringWriter();
            Console.SetOut(texto);
            try { llamada(); } finally { Console.SetOut(antes); }
            return texto.ToString();
        }

        [Fact]
        public void SetAppserverYProgramLoginIngresan()
        {
            Ingresa();
            Assert.Equal("ana", ((object[])salida)[0]);
            Assert.Equal("", error);
        }

        [Fact]
        public void Generic()
        {
            Ingresa();
            Assert.Equal(2, kso.Generic(new object[] { "Consulta", 7 }, out salida));
            Assert.Equal(new object[] { "Consulta", 7 }, (object[])salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Ingresa();
            Assert.InRange(kso.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Ingresa();
            kso.ActualizarSalidas("NM001");
            Assert.Contains("/NM001] Generic", Salida(() => kso.Generic(DBNull.Value, out salida)));
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Ingresa();
            kso.BuscarPathProgramaArreglo(new object[] { "nomina" }, "-p", "A", "ana", out salida);
            Assert.Equal(new object[] { "A/ana/nomina -p" }, (object[])salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            Ingresa();
            Assert.Equal(2, kso.GenerarRMT(new object[] { "RMT", 2026 }));
        }

        [Fact]
        public void AsignaEmpresa()
        {
            Ingresa();
            kso.AsignaEmpresa(new object[] { "001" });
            // Here the company fills the middle slot and the program slot is empty: [ana/001/].
            Assert.Contains("[ana/001/] Generic", Salida(() => kso.Generic(DBNull.Value, out salida)));
        }

        [Fact]
        public void EjecutarSQL()
        {
            Ingresa();
            Assert.Equal(0, kso.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            Ingresa();
            kso.AS_GetParams("Empleados", ref owner);
            kso.AS_DataRequest("Nomina", new object[] { "periodo" });
            // The names come back in order of each provider's first use in the session,
            // comma-separated.
            Assert.Equal("Empleados,Nomina", kso.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            Ingresa();
            Assert.Equal("Empleados: \"dueño\"", kso.AS_GetParams("Empleados", ref owner));
        }

        [Fact]
        public void AS_GetRecordsEnvuelveUnValorYDevuelveParamsVacio()
        {
            Ingresa();
            object parametros = 5;
            // A single value passed as Params reaches the service wrapped in a one-element array,
            // which prints as {5}; the ref value comes back as "".
            Assert.Equal("Empleados: SELECT * {5}", kso.AS_GetRecords("Empleados", 10, out cuenta, 0, "SELECT *", ref parametros, ref owner));
            Assert.Equal(10, cuenta);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdatesDevuelveDBNull()
        {
            Ingresa();
            Assert.Equal(DBNull.Value, kso.AS_ApplyUpdates("Empleados", new byte[] { 1, 2 }, 0, out cuenta, ref owner));
            Assert.Equal(0, cuenta);
            // Even AS_ApplyUpdates records its provider, so it is the only name in this new
            // session.
            Assert.Equal("Empleados", kso.AS_GetProviderNames());
        }

        [Fact]
        public void AS_DataRequest()
        {
            Ingresa();
            Assert.Equal("Nomina: {\"periodo\", 12}", kso.AS_DataRequest("Nomina", new object[] { "periodo", 12 }));
        }

        [Fact]
        public void AS_RowRequest()
        {
            Ingresa();
            Assert.Equal("Empleados: 1 \"fila 3\"", kso.AS_RowRequest("Empleados", "fila 3", 1, ref owner));
        }

        [Fact]
        public void AS_Execute()
        {
            Ingresa();
            object parametros = "ciclo 1";
            kso.AS_Execute("Nomina", "LIQUIDAR", ref parametros, ref owner);
            Assert.Equal("Nomina: LIQUIDAR \"ciclo 1\"", parametros);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            Ingresa();
            kso.Dispose();
            // After Dispose, calls fail with a COMException that mentions ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kso.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void LlamadaAntesDeSetAppserverEsNullReference()
        {
            // Without Set_Appserver there is no channel, and the call fails with a COMException
            // that mentions NullReferenceException.
            Assert.Contains("NullReferenceException", Assert.Throws<COMException>(() => kso.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void FaultDelServicioLlegaComoCOMExceptionConSuTexto()
        {
            kso.Set_Appserver("ana", "clave");
            // The service's FaultException text becomes the whole COMException message.
            Assert.Equal("La sesión no ha ingresado: llame ProgramLogin", Assert.Throws<COMException>(() => kso.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void IngresoFallidoDevuelveElTextoDelServicio()
        {
            kso.Set_Appserver("", "");
            Assert.Equal(1, kso.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.Equal("Falta el usuario", error);
        }

        [Fact]
        public void IngresoQueSeAgotaNoDevuelveExito()
        {
            kso.Set_Appserver("ana", "clave");
            Retenida retenida = new Retenida();
            // Retenida holds back the service's answer, so the login is expected to return -1 with
            // a non-empty error. The finally releases the blocked service thread whether or not
            // the assertion passes.
            try { Salida(() => Assert.Equal(-1, kso.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error)), retenida); }
            finally { retenida.Sigue.Set(); }
            Assert.NotEmpty(error);
        }

        [Fact]
        public void DBNullSeEnviaComoArregloConUnVacio()
        {
            Ingresa();
            object parametros = DBNull.Value;
            // DBNull.Value is sent as an array holding one empty string; Generic echoes it back as
            // { "" }.
            kso.Generic(DBNull.Value, out salida);
            Assert.Equal(new object[] { "" }, (object[])salida);
            Assert.Equal("Nomina: {\"\"}", kso.AS_DataRequest("Nomina", DBNull.Value));
            Assert.Equal("Empleados: SELECT * {\"\"}", kso.AS_GetRecords("Empleados", 1, out cuenta, 0, "SELECT *", ref parametros, ref owner));
        }

        [Fact]
        public void EntradaQueNoEsArregloSeRechaza()
        {
            Ingresa();
            // Passing something that is not an array to these methods gives a COMException that
            // mentions InvalidCastException.
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => kso.GenerarRMT("RMT")).Message);
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => kso.AsignaEmpresa("001")).Message);
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => kso.EjecutarSQL("SELECT 1", out salida, out error)).Message);
        }

        [Fact]
        public void EjecutarSQLDevuelveElErrorDelServicio()
        {
            Ingresa();
            // SQL made only of whitespace counts as empty, so the service returns 1 with its error
            // text.
            Assert.Equal(1, kso.EjecutarSQL(new object[] { " " }, out salida, out error));
            Assert.Equal("La sentencia SQL está vacía", error);
        }
    }
}
