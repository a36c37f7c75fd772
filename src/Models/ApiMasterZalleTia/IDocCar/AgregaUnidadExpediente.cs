/*
 * Request and response shapes for adding a unit to an expediente. requestAgregaUnidadZalletiaS
 * wraps a single AgregaUnidadExpedienteRequest under data, and that request nests Reception,
 * Vehicle and Entity objects. PurchaseDmsResponse is the reply shape, pairing a dossierId string
 * with an EstatusExpediente.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia.IDocCar
{
    public class requestAgregaUnidadZalletiaS
    {
        public AgregaUnidadExpedienteRequest data { get; set; }
    }

    public class AgregaUnidadExpedienteRequest
    {
        /// <summary>
        /// dossierId is an int here, while PurchaseDmsResponse and the other IDocCar models carry
        /// dossierId as a string.
        /// </summary>
        public int dossierId { get; set; }
        public string userCode { get; set; }
        /// <summary>
        /// Nullable annotations mark makerNumber, amount, reception and entity as members that may
        /// be left null; vehicle is not annotated.
        /// </summary>
        public string? makerNumber { get; set; }
        public string dealerNumber { get; set; }
        public string billingNumber { get; set; }
        public string billingDate { get; set; }
        public decimal? amount { get; set; }
        public Reception? reception { get; set; }
        public Vehicle vehicle { get; set; }
        public Entity? entity { get; set; }        
    }

    public class Reception
    {
        public string address { get; set; }
        public string date { get; set; }
        public string city { get; set; }
    }

    /// <summary>
    /// Most codes are paired with a text value: familyCode/family, modelCode/model,
    /// modelYearCode/modelYear, colorCode/color and tapestryCode/tapestry. Only the model pair is
    /// nullable.
    /// </summary>
    public class Vehicle
    {
        public string vinChassis { get; set; }
        public string licensePlate { get; set; }
        public string licensePlateDate { get; set; }
        public string brandCode { get; set; }
        public string familyCode { get; set; }
        public string? modelCode { get; set; }
        public string modelYearCode { get; set; }
        public string colorCode { get; set; }
        public string tapestryCode { get; set; }
        public string family { get; set; }
        public string? model { get; set; }
        public string modelYear { get; set; }
        public string color { get; set; }
        public string tapestry { get; set; }
        public string fuelCode { get; set; }
    }

    /// <summary>
    /// Every member is a nullable string, so any subset of the person data can be left unset.
    /// </summary>
    public class Entity
    {
        public string? dniCif { get; set; }
        public string? RFC { get; set; }        
        public string? name { get; set; }
        public string? surname1 { get; set; }
        public string? surname2 { get; set; }
        public string? phone { get; set; }
        public string? mobilePhone { get; set; }
        public string? email { get; set; }
        public string? address { get; set; }
        public string? countryCode { get; set; }
        public string? stateCode { get; set; }
        public string? cityCode { get; set; }
        public string? muniCode { get; set; }
        public string? suburbCode { get; set; }
        public string? cp { get; set; }
        public string? representativeDni { get; set; }
        public string? representativeRFC { get; set; }
        public string? representativeName { get; set; }
        public string? representativeSurname1 { get; set; }
        public string? representativeSurname2 { get; set; }

    }

    public class PurchaseDmsResponse
    {
        public string dossierId { get; set; }
        public EstatusExpediente estatus { get; set; }

        /// <summary>
        /// Sets dossierId to empty and estatus to a new EstatusExpediente, so reading estatus.code
        /// on a fresh instance gives 0 instead of a null reference.
        /// </summary>
        public PurchaseDmsResponse()
        {
            dossierId = string.Empty;
            estatus = new EstatusExpediente();
        }
    }
}
