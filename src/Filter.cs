/// <summary>
/// A numeric filter: push samples, read output, reset to a value.
/// </summary>
public interface Filter
{
	
	void push(double datum);
	double get();
	void reset(double init);
}
