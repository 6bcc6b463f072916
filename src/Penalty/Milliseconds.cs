/*
 * Wraps a whole count of milliseconds; fromFloat multiplies seconds by 1000 and truncates, so
 * 1.2345 s becomes 1234.
 */
namespace Penalty
{
public class Milliseconds
{

    public uint count{ get; private set;}

    public Milliseconds(uint count)
    {
        this.count = count;
    }

    public static Milliseconds fromFloat(float seconds)
    {
        return new Milliseconds((uint)(seconds * 1000));
    }

    public static Milliseconds zero()
    {
        return new Milliseconds(0);
    }

}
}
