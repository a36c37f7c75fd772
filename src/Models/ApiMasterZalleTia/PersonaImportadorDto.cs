/*
 * Describes a record sent for import and a smaller record naming one for removal, both keyed by an
 * integer idpersonaexterno plus the sistemaexterno and nombrebasedatos strings. The import record
 * nests one DatosPerFisica and one DatosPerMoral object, lists of Telefonos, Correos, Direcciones
 * and Referencias, and a roles array. Each class here has its own constructor. Each constructor
 * sets strings to empty and plain ints to zero. They also build nested objects and empty
 * collections. After construction, only the nullable idbprosuite and idejecutivo of
 * PersonaImportadorDto are null.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    /// <summary>
    /// Carries only the key fields of the import record, so it can name a record without any of its
    /// details.
    /// </summary>
    public class PersonaImportadorEliminar
    {
        public int? idbprosuite { get; set; }
        public int idpersonaexterno { get; set; }
        public string sistemaexterno { get; set; }
        public string nombrebasedatos { get; set; }

        public PersonaImportadorEliminar ()
        {
            idpersonaexterno = 0;
            // Set to 0 here, while PersonaImportadorDto leaves its idbprosuite null, so the two
            // classes start with different values for the same field.
            idbprosuite = 0;
            sistemaexterno = string.Empty;
            nombrebasedatos = string.Empty;
        }
    }

    /// <summary>
    /// Most scalar fields are strings; only idpersonaexterno is a plain int, and idbprosuite and
    /// idejecutivo are nullable ints.
    /// </summary>
    public class PersonaImportadorDto
    {
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public int? idbprosuite { get; set; }
        public int idpersonaexterno { get; set; }
        public string sistemaexterno { get; set; }
        public string nombrebasedatos { get; set; }
        public string tipopersona { get; set; }
        public string nombrerazonsocial { get; set; }
        public string apellidopaterno { get; set; }
        public string apellidomaterno { get; set; }
        public string rfc { get; set; }
        public string estatus { get; set; }
        /// <summary>
        /// Also left null by the constructor, so a caller can tell an unset value from 0.
        /// </summary>
        public int? idejecutivo { get; set; }
        public string regimenfiscal { get; set; }
        public string numife { get; set; }
        public string curp { get; set; }
        public string mediocontacto { get; set; }
        public string pagweb { get; set; }
        public string observaciones { get; set; }
        public string ctapagopred { get; set; }
        public string tipoclienterefacciones { get; set; }
        public string sucursal { get; set; }
        public string actividadeconomica { get; set; }
        public string formapago { get; set; }
        public string idtipoclienteventas { get; set; }
        public string paisnumtel { get; set; }
        public string aviso { get; set; }
        /// <summary>
        /// An array rather than a list, so its length is fixed once assigned and adding a role
        /// means replacing the whole array.
        /// </summary>
        public string[] roles { get; set; }
        /// <summary>
        /// Both this and datospermoral are created by the constructor whatever tipopersona holds;
        /// nothing in this class ties one of them to the person type.
        /// </summary>
        public DatosPerFisica datosperfisica { get; set; }
        public DatosPerMoral datospermoral { get; set; }
        public List<Telefonos> telefonos { get; set; }
        public List<Correos> correos { get; set; }
        public List<Direcciones> direcciones { get; set; }
        public List<Referencias> referencias { get; set; }

        /// <summary>
        /// Sets all 22 string properties to empty, idpersonaexterno to 0 and every reference member
        /// to a new instance, leaving only the two nullable ints null.
        /// </summary>
        public PersonaImportadorDto ()
        {
            sistemaexterno = string.Empty;
            nombrebasedatos = string.Empty;
            tipopersona = string.Empty;
            nombrerazonsocial = string.Empty;
            apellidopaterno = string.Empty;
            apellidomaterno = string.Empty;
            rfc = string.Empty;
            estatus = string.Empty;
            regimenfiscal= string.Empty;
            numife = string.Empty;
            curp = string.Empty;
            mediocontacto = string.Empty;
            pagweb = string.Empty;
            observaciones = string.Empty;
            ctapagopred = string.Empty;
            tipoclienterefacciones= string.Empty;
            sucursal = string.Empty;
            actividadeconomica= string.Empty;
            formapago= string.Empty;
            idtipoclienteventas= string.Empty;
            paisnumtel= string.Empty;
            aviso= string.Empty;
            idpersonaexterno = 0;

            // The nested constructors set their own defaults, and DatosPerMoral in turn creates a
            // ContratoAdhesion, so the whole object graph starts populated.
            datosperfisica = new DatosPerFisica();
            datospermoral = new DatosPerMoral();
            telefonos = new List<Telefonos>();
            correos= new List<Correos>();
            direcciones = new List<Direcciones>();
            referencias = new List<Referencias>();
            // An empty array rather than null, so callers can read Length or iterate without a
            // null check.
            roles = new string[0];
        }
    }
    /// <summary>
    /// Every one of the ten fields is a string, and the constructor sets all of them to empty; no
    /// value is parsed or checked here.
    /// </summary>
    public class DatosPerFisica
    {
        public string fechanacimiento { get; set; }
        public string titulo { get; set; }
        public string genero { get; set; }
        public string edocivil { get; set; }
        public string paisnacimiento { get; set; }
        public string paisnacionalidad { get; set; }
        public string numident { get; set; }
        public string tipoident { get; set; }
        public string autoridademite { get; set; }
        public string otrotipoiden { get; set; }

        public DatosPerFisica ()
        {
            fechanacimiento = string.Empty;
            titulo = string.Empty;
            genero = string.Empty;
            edocivil = string.Empty;
            paisnacimiento = string.Empty;
            paisnacionalidad = string.Empty;
            numident = string.Empty;
            tipoident = string.Empty;
            autoridademite = string.Empty;
            otrotipoiden = string.Empty;
        }
    }
    /// <summary>
    /// Nine string fields plus a nested ContratoAdhesion, which the constructor creates before it
    /// sets the strings to empty.
    /// </summary>
    public class DatosPerMoral
    {
        public string paisnacionalidad { get; set; }
        public string actividadeconomica { get; set; }
        public string actaconstitutiva { get; set; }
        public string fideicomiso { get; set; }
        public string fechainscripcionreplegal { get; set; }
        public string fechaconstitutiva { get; set; }
        public string fechainscripcion { get; set; }
        public string reppermoral { get; set; }
        public string tipomoral { get; set; }
        public ContratoAdhesion contratoadhesion { get; set; }

        public DatosPerMoral ()
        {
            contratoadhesion = new ContratoAdhesion();
            paisnacionalidad = string.Empty;
            actividadeconomica = string.Empty;
            actaconstitutiva = string.Empty;
            fideicomiso = string.Empty;
            fechainscripcionreplegal = string.Empty;
            fechaconstitutiva = string.Empty;
            fechainscripcion = string.Empty;
            reppermoral = string.Empty;
            tipomoral = string.Empty;
        }
    }
    /// <summary>
    /// The five strings start empty and predeterminado starts at 0.
    /// </summary>
    public class Telefonos
    {
        public string lada { get; set; }
        public string numero { get; set; }
        public string extensiones { get; set; }
        /// <summary>
        /// Stored as an int, not a bool, so any integer is accepted; nothing here limits it to 0 or
        /// 1.
        /// </summary>
        public int predeterminado { get; set; }
        public string horalocalizaini { get; set; }
        public string tiponombrecorto { get; set; }

        public Telefonos ()
        {
            predeterminado = 0;
            lada = string.Empty;
            numero = string.Empty;
            extensiones = string.Empty;
            horalocalizaini = string.Empty;
            tiponombrecorto = string.Empty;
        }
    }
    /// <summary>
    /// Pairs an integer predeterminado, starting at 0, with one dircorreo string, starting empty;
    /// nothing here checks the string's format.
    /// </summary>
    public class Correos
    {
        public int predeterminado { get; set; }
        public string dircorreo { get; set; }

        public Correos ()
        {
            predeterminado = 0;
            dircorreo= string.Empty;
        }
    }
    /// <summary>
    /// Eleven string parts, each empty after construction; numeroint, numeroext and codigopostal
    /// are strings too, so leading zeros are kept as written.
    /// </summary>
    public class Direcciones
    {
        public string calle { get; set; }
        public string entrecalle { get; set; }
        public string ycalle { get; set; }
        public string numeroint { get; set; }
        public string numeroext { get; set; }
        public string pais { get; set; }
        public string estado { get; set; }
        public string ciudad { get; set; }
        public string delegacion { get; set; }
        public string colonia { get; set; }
        public string codigopostal { get; set; }

        public Direcciones ()
        {
            calle = string.Empty;
            entrecalle = string.Empty;
            ycalle = string.Empty;
            numeroint = string.Empty;
            numeroext = string.Empty;
            pais = string.Empty;
            estado = string.Empty;
            ciudad = string.Empty;
            delegacion = string.Empty;
            colonia = string.Empty;
            codigopostal= string.Empty;
        }
    }
    /// <summary>
    /// A pair of strings, tiporeferencia and referencia, both empty after construction.
    /// </summary>
    public class Referencias
    {
        public string tiporeferencia { get; set; }
        public string referencia { get; set; }

        public Referencias ()
        {
            tiporeferencia = string.Empty;
            referencia = string.Empty;
        }
    }
}
