/*
 * Splits CSV text into a grid indexed [column, row], sized to the widest row; each line is parsed
 * twice, once for the width and once to fill the grid.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;

public class CSVReader : MonoBehaviour
{
	public static string[,] SplitCsvGrid(string text)
	{
		string[] lines = text.Replace("\r\n", "\n").Split("\n"[0]);

		// finds the max width of row
		int width = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			string[] row = SplitCsvLine(lines[i]);
			width = Mathf.Max(width, row.Length);
		}

		// creates new 2D string grid to output to
		string[,] outputGrid = new string[width, lines.Length];
		for (int y = 0; y < lines.Length; y++)
		{
			string[] row = SplitCsvLine(lines[y]);
			for (int x = 0; x < row.Length; x++)
			{
				// Shorter rows leave their trailing cells null; for "a,b\nc", cell [1,1] stays
				// null.
				outputGrid[x, y] = row[x];

				// replaces "" with " in the output
				outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
			}
		}

		return outputGrid;
	}
	
	// splits a CSV row 
	static string[] SplitCsvLine(string line)
	{
		// Quoted fields are captured without their outer quotes, so a comma inside quotes stays in
		// the field.
		return (from Match m in Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)", RegexOptions.ExplicitCapture)
				select m.Groups[1].Value).ToArray();
	}
}
