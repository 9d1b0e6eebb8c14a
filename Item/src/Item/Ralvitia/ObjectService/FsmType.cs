/*
 * Maps names to explicit hexadecimal values, with None as 0.
 */
namespace Item.Ralvitia.ObjectService
{
    public enum FsmType
    {
        None = 0,
        STO = 0x4810,
        MOV = 0x4830,
        FBA = 0x48FF
    }
}
