/*
 * Field attribute that carries a file name for property drawers to read.
 */
using UnityEngine;

public class BindFile : PropertyAttribute
{
    public readonly string FileName;

	public BindFile(string fileName)
	{
		FileName = fileName;
	}
}
