namespace SignaturePadDemo
{
    // esito della firma (Cl_Applicazione._signError)
    public enum SignErrors
    {
    }
}
