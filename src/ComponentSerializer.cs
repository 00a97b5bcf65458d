/*
 * Declares a named data sender and a matching receiver that applies it.
 */
using UnityEngine;

public interface ComponentSerializer
{
	bool HasData();
	string GetDataName();
	object GetData();
}

public interface ComponentPuppet {
	string GetDataName();
	void PutData(object data);
}
