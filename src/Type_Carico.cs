namespace IxteNia
{
    // tipo di carico del furgone: da magazzino (M), da agente (A), Unilever (U)
    public enum Type_Carico
    {
        /// <summary>
        /// Values follow declaration order, M=0, A=1, U=2; reordering renumbers them.
        /// </summary>
        M,
        A,
        U
    }
}
