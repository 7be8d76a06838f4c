/*
 * Loads a text asset from Resources and hands it to an IParseAble, whose Parse reads it through
 * TextAssist and LineAccesser. TextAssist keeps only the data lines, trimmed, and hands them out
 * one at a time. Each LineAccesser splits its line into columns that can only be read left to
 * right. Line numbers in errors count data lines from 1, skipping blank and comment lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace Commons
{
	/// <summary>
	/// Resources のテキストデータ読み込み。ただのテキスト：
	/// 列はタブ（かカンマ）区切り、空行と "//" か "#" で始まる行（コメント）は読み飛ばす。
	/// </summary>
	public static class TextParser
	{
		public interface IParseAble
		{
			void Parse( TextAsset asset );
		}

		/// <summary>
		/// テキスト全体。ReadLine で次のデータ行を返す
		/// </summary>
		public class TextAssist
		{
			private List<string>	m_Lines = new List<string>();
			private int				m_LineIndex = 0;

			public TextAssist( TextAsset asset )
			{
				// Drops a leading byte order mark so it does not stick to the first column or hide
				// a comment mark.
				string text = asset.text.TrimStart( '\uFEFF' );
				string[] lines = text.Split( new char[]{ '\n' } );
				for( int i = 0; i < lines.Length; i++ )
				{
					// Trim also removes the \r left by CRLF line ends.
					string line = lines[i].Trim();
					// 空行とコメント行は飛ばす
					if( line.Length == 0 || line.StartsWith( "//" ) || line.StartsWith( "#" ) )
					{
						continue;
					}
					m_Lines.Add( line );
				}
			}

			/// <summary>
			/// 次の行。最後の行の先を読んだ時は列のない行を返す
			/// </summary>
			public LineAccesser ReadLine()
			{
				if( m_LineIndex >= m_Lines.Count )
				{
					// Past the end it returns an empty line, so the first column read throws a
					// FormatException naming data line count + 1.
					return new LineAccesser( string.Empty, m_LineIndex + 1 );
				}
				m_LineIndex++;
				return new LineAccesser( m_Lines[m_LineIndex - 1], m_LineIndex );
			}
		}

		/// <summary>
		/// 1行ぶん。ReadColumn～ で左から順に1列ずつ読む
		/// </summary>
		public class LineAccesser
		{
			private string[]	m_Columns;
			private int			m_ColumnIndex = 0;
			private int			m_LineNumber;		// 何行目のデータか（コメントを除いて1から）

			internal LineAccesser( string line, int lineNumber )
			{
				// Empty entries are dropped, so "1,,2" has two columns, not three, and a column
				// cannot be left empty.
				m_Columns = line.Split( new char[]{ '\t', ',' }, System.StringSplitOptions.RemoveEmptyEntries );
				for( int i = 0; i < m_Columns.Length; i++ )
				{
					m_Columns[i] = m_Columns[i].Trim();
				}
				m_LineNumber = lineNumber;
			}

			public int ReadColumnInt32()
			{
				return int.Parse( i_NextColumn(), NumberStyles.Integer, CultureInfo.InvariantCulture );
			}

			public long ReadColumnInt64()
			{
				return long.Parse( i_NextColumn(), NumberStyles.Integer, CultureInfo.InvariantCulture );
			}

			public float ReadColumnFloat32()
			{
				return float.Parse( i_NextColumn(), NumberStyles.Float, CultureInfo.InvariantCulture );
			}

			public string ReadColumnString()
			{
				return i_NextColumn();
			}

			private string i_NextColumn()
			{
				if( m_ColumnIndex >= m_Columns.Length )
				{
					// The column number in the message is 1-based: reading a third column from a
					// two-column line reports column 3.
					throw new System.FormatException( "データ" + m_LineNumber + "行目の" + ( m_ColumnIndex + 1 ) + "列目がありません" );
				}
				m_ColumnIndex++;
				return m_Columns[m_ColumnIndex - 1];
			}
		}

		/// <summary>
		/// Resources から読んで obj.Parse に渡す。flag は呼び出し側が常に true で渡すだけで、ここでは使わない
		/// </summary>
		public static void LoadAndParseData<T>( string path, T obj, bool flag ) where T : IParseAble
		{
			TextAsset asset = Resources.Load( path ) as TextAsset;
			// A missing asset is only logged; obj is left as it was and no exception reaches the
			// caller.
			if( asset == null )
			{
				Debug.Log( "データがありません : " + path );
				return;
			}
			obj.Parse( asset );
		}
	}
}
