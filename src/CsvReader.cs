/*
 * Parses semicolon-separated text into a column-by-row string grid, and can log that grid for
 * debugging. It also splits a single comma-separated line with a regex that keeps quoted fields
 * together.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class CsvReader
{
	public static void DebugOutputGrid( string[,] grid )
	{
		string textOutput = "";
		// GetUpperBound returns the padded size, which is one more than the real count, so these
		// loops cover exactly the real columns and rows and skip the extra padding.
		for ( int y = 0; y < grid.GetUpperBound(1); y++ ) {
			for ( int x = 0; x < grid.GetUpperBound(0); x++ ) {
				textOutput += grid[x,y];
				textOutput += "|";
			}
			textOutput += "<>\n";
		}
		Debug.Log( textOutput );
	}

	public static string[,] SplitCsvGrid(string csvText)
	{
		// Mixed line endings are all treated as breaks, and empty lines are kept as rows.
		string[] lines = csvText.Split( new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

		// determine the largest number of columns in a line
		int maxColumnCount = 0;
		for (int i = 0 ; i < lines.Length ; i++) {
			string[] row = lines[i].Split(new string[] { ";" }, StringSplitOptions.None);
			maxColumnCount = Mathf.Max(maxColumnCount, row.Length);
		}
		
		// This will return at least 1:
		string[,] outputGrid = new string[maxColumnCount+1, lines.Length+1];
		
		// Split the lines into 2D :
		for (int y = 0 ; y < lines.Length ; y++) {
			string[] row = lines[y].Split(new string[]{";"},StringSplitOptions.None);
			
			for ( int x = 0; x < row.Length; x++ ) {
				
				outputGrid[x,y] = row[x];
				
				// Unescape doubled quotes
				outputGrid[x,y] = outputGrid[x,y].Replace( "\"\"", "\"" );
			}
		}
		
		return outputGrid;
	}

	public static string[] SplitCsvLine(string line)
	{
		// Each match yields either a quoted field, an unquoted run up to the next comma, or an
		// empty capture before a comma. Group 1 holds the field, so the quotes are dropped from
		// quoted values.
		return (from Match m in Regex.Matches(line,
		                                      @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",RegexOptions.ExplicitCapture)
		        select m.Groups[1].Value).ToArray();
	}
}
