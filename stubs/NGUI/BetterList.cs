// Part of the NGUI stand-in: BetterList, the growing buffer that the widgets' OnFill writes into.
/// <summary>
/// A list whose buffer is open: the first size entries of buffer are the items.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			System.Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
		}
		buffer[size++] = item;
	}
}
