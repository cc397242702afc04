/// <summary>
/// Something that is about to run, and that interrupters can hold until they continue it.
/// </summary>
public interface IGTInterruptable
{
    void Interrupt();
    void Continue();
}
