/*
 * Writes a 2D array to a fixed file path, one row per line with elements joined by nothing.
 */
using System.IO;

namespace Gartera{
public class YTest{
	private string _file;

	public YTest(string __file){
		this._file = __file;
	}

	public void Log<T>(T[,] arr){
		using(StreamWriter sw = this._Writer()){
			int n = arr.GetLength(0);
			int m = arr.GetLength(1);
			string str;
			for(int y=0; y<n; y++){
				str = string.Empty;
				for(int x=0; x<m; x++){
					str += arr[y, x].ToString();
				}
				sw.WriteLine(str);
			}
		}
	}

	private StreamWriter _Writer(){
		// This StreamWriter constructor overwrites an existing file, so each Log call replaces the
		// file's previous contents.
		return new StreamWriter(this._file);
	}
}
}
