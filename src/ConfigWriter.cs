/*
 * Writes a tree of ConfigObject containers to a text file as nested declarations, using braces for
 * objects and semicolons after properties. Open creates the file and stores the one StreamWriter
 * that every write method shares. WriteFileContent then walks the tree through WriteDecls, and
 * WriteObject calls back into WriteDecls for each nested level. The shared indent depth rises
 * inside each object block. Close must be called afterwards to flush and release the file, and any
 * write attempted before Open or after Close meets a null writer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace EmuLaunch 
{
    class ConfigWriter
    {
        public ConfigWriter()
        {
        }

        public ConfigWriter(string filename)
        {
            Open( filename );
        }

        public void Open( string filename )
        {
            theFileName = filename;
            // Passing false truncates an existing file instead of appending to it.
            theFileWriter = new StreamWriter( filename, false );
        }

        public void Close()
        {
            // Nulling the writer makes a second Close, or a Close before any Open, do nothing.
            if ( theFileWriter != null )
            {
                theFileWriter.Close();
                theFileWriter = null;
            }
        }

        void WriteIndent()
        {
            // Starts at 1 and counts each newline, so it holds the number of the line now being
            // written.
            theLine++;
            // The newline comes before the indent, so the output begins with an empty line and has
            // no trailing newline.
            theFileWriter.WriteLine();
            for ( uint i = 0; i < theIndent; ++i )
                theFileWriter.Write( "    " );
        }

        void WriteProperty( ConfigProperty prop )
        {
            WriteIndent();
            // An empty Type drops the prefix, giving just "name = value;".
            if ( prop.Type != "" )
            {
                theFileWriter.Write( prop.Type );
                theFileWriter.Write( " " );
            }
            theFileWriter.Write( prop.Name );
            theFileWriter.Write( " = " );
            switch ( prop.theKind )
            {
                default:
                {
                    theFileWriter.Write( prop.Value.ToString() );
                    break;
                }
                case ConfigProperty.Kind.Dec:
                {
                    theFileWriter.Write( String.Format( "{0:d}", prop.Value ) );
                    break;
                }
                case ConfigProperty.Kind.Hex:
                {
                    // For example, 255 is written as 0xff.
                    theFileWriter.Write( String.Format( "0x{0:x}", prop.Value ) );
                    break;
                }
                case ConfigProperty.Kind.Oct:
                {
                    // A leading zero marks octal, so 8 becomes 010 and 0 becomes 00.
                    theFileWriter.Write( String.Format( "0{0}", Convert.ToString( Convert.ToInt64( prop.Value ), 8 ) ) );
                    break;
                }
                case ConfigProperty.Kind.Id:
                {
                    theFileWriter.Write( prop.Value.ToString() );
                    break;
                }
                case ConfigProperty.Kind.SString:
                {
                    // Only the single quote is escaped here, and backslashes pass through
                    // unchanged, so it's becomes 'it\'s'.
                    theFileWriter.Write( '\'' );
                    string str = prop.Value.ToString();
                    for ( int i = 0; i < str.Length; ++i )
                    {
                        char c = str[ i ];
                        switch ( c )
                        {
                            case '\'':
                            {
                                theFileWriter.Write( '\\' );
                                theFileWriter.Write( c );
                                break;
                            }
                            default :
                            {
                                theFileWriter.Write( c );
                                break;
                            }
                        }
                    }
                    theFileWriter.Write( '\'' );
                    break;
                }
                case ConfigProperty.Kind.DString:
                {
                    // Both the double quote and the backslash are escaped, so a"b\c becomes
                    // "a\"b\\c".
                    theFileWriter.Write( '"' );
                    string str = prop.Value.ToString();
                    for ( int i = 0; i < str.Length; ++i )
                    {
                        char c = str[ i ];
                        switch ( c )
                        {
                            case '"':
                            {
                                theFileWriter.Write( '\\' );
                                theFileWriter.Write( c );
                                break;
                            }
                            case '\\':
                            {
                                theFileWriter.Write( '\\' );
                                theFileWriter.Write( c );
                                break;
                            }
                            default :
                            {
                                theFileWriter.Write( c );
                                break;
                            }
                        }
                    }
                    theFileWriter.Write( '"' );
                    break;
                }
                case ConfigProperty.Kind.YesNo:
                {
                    // The cast throws InvalidCastException if Value is not a bool.
                    if ( (bool)prop.Value )
                    {
                        theFileWriter.Write( "yes" );
                    }
                    else
                    {
                        theFileWriter.Write( "no" );
                    }
                    break;
                }
            }
            // Every kind of property ends with a semicolon.
            theFileWriter.Write( ";" );
        }

        void WriteObject( ConfigObject obj )
        {
            WriteIndent();

            if ( obj.Type != "" )
            {
                theFileWriter.Write( obj.Type );
                theFileWriter.Write( " " );
            }
            theFileWriter.Write( obj.Name );

            theFileWriter.Write( " {" );
            // The indent is raised for the children and lowered again before the closing brace, so
            // the brace lines up with the object's name line.
            ++theIndent;

            WriteDecls( obj );

            --theIndent;
            WriteIndent();
            theFileWriter.Write( "}" );
        }

        void WriteDecls( ConfigObject container )
        {
            // All of a container's properties are written before any of its child objects, each
            // group in the dictionary's enumeration order.
            foreach ( KeyValuePair<string, ConfigProperty> propi in container.Properties )
            {
                WriteProperty( propi.Value );
            }
            foreach ( KeyValuePair<string, ConfigObject> obji in container.Objects )
            {
                WriteObject( obji.Value );
            }
        }

        public void WriteFileContent( ConfigObject obj )
        {
            // Only the root's contents are written; its own Type, Name and braces are not, so
            // top-level declarations sit at the current indent.
            WriteDecls( obj );
        }

        private string theFileName;
        private StreamWriter theFileWriter;
        private uint theIndent;
        private uint theLine = 1;
    }
}
