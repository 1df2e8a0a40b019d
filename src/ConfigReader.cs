/*
 * Parses a configuration text file into nested ConfigObject containers holding ConfigProperty
 * values. A lexer made of NextToken and its Read helpers pulls characters one by one from the
 * StreamReader and counts newlines. It stores the current token kind in theToken, with its text in
 * theTokenText or its value in theTokenNumber. ReadFileContent, ReadDecls, ReadDecl and
 * ReadPropertyValue form a recursive-descent parser that inspects that one current token and calls
 * NextToken after consuming it. Open, or the filename constructor, must run before
 * ReadFileContent, and syntax errors surface as plain Exception messages.
 */
using System;
using System.Text;
using System.IO;
  
namespace EmuLaunch
{
  public class ConfigReader
  {
    private string theFileName;
    private StreamReader theFileReader;
    /// <summary>
    /// Token kinds the lexer reports; Is stands for '=', and SString and DString for single- and
    /// double-quoted strings.
    /// </summary>
    private enum Token {
      None,
      End,
      Id, Is,
      Dec, Hex, Oct,
      SString, DString,
      CurlyOpen, CurlyClose, RoundOpen, RoundClose, SquareOpen, SquareClose,
      Comma, Colon, Semicolon
    }
    /// <summary>
    /// One-token lookahead shared by the parser methods, which expect it to hold the next
    /// unconsumed token on entry.
    /// </summary>
    private Token theToken;
    /// <summary>
    /// Text of the latest Id or string token, cleared and refilled by each such token.
    /// </summary>
    private StringBuilder theTokenText = new StringBuilder();
    private ulong theTokenNumber;
    /// <summary>
    /// Starts at 1 and is raised only by ReadChar on '\n', so it is the 1-based line of the next
    /// character to read.
    /// </summary>
    private uint theLine = 1;

    /// <summary>
    /// <see cref="ConfigReader.Open(string)"/> for details.
    /// </summary>
    public ConfigReader(string filename)
    {
      Open(filename);
    }

    /// <summary>
    /// The default constructor.
    /// </summary>
    public ConfigReader()
    {
    }

    /// <summary>
    /// Opens the specified file.
    /// </summary>
    /// <param name="filename">name of a file to open.</param>
    public void Open(string filename)
    {
      theFileName = filename;
      theFileReader = new StreamReader(filename);
    }

    /// <summary>
    /// Closes the current file.
    /// </summary>
    public void Close()
    {
      if (theFileReader != null)
      {
        theFileReader.Close();
        // Clearing the reader makes a second Close call do nothing.
        theFileReader = null;
      }
    }
  
    private int ReadChar()
    {
      // Read returns -1 at end of input, which callers test for before casting to char.
      int r = theFileReader.Read();
      if (r == '\n')
        ++theLine;
      return r;
    }

    private int PeekChar()
    {
      // Looks ahead without consuming and without counting a newline, so the lexer can stop at a
      // character that belongs to the next token.
      return theFileReader.Peek();
    }

    /// <summary>
    /// Gets the name of the current file.
    /// </summary>
    public string FileName
    {
      get
      {
        return theFileName;
      }
    }
  
    /// <summary>
    /// Gets the current line.
    /// </summary>
    public uint Line
    {
      get
      {
        return theLine;
      }
    }

    private void SkipToEndOfLine()
    {
      // Consumes up to and including the newline, or stops at end of input; used for '#' and '//'
      // comments.
      int r;
      do
      {
        r = ReadChar();
        if (r == -1)
          break;
      }while (r != '\n');
    }

    private void SkipSpace()
    {
      while (true)
      {
        int r  = PeekChar();
        // end of input
        if (r == -1)
          break;
        if (!Char.IsWhiteSpace((char)r))
          break;
        ReadChar();
      }

    }
  
    private Token ParseId()
    {
      // An identifier is a letter or underscore followed by letters, digits or underscores; for
      // "max_2=5" this yields "max_2" and leaves '=' unread.
      theTokenText.Clear();
      int r = ReadChar();
      if (r == -1)
        throw new Exception("Parse error, an Identifier expected");
      if (!Char.IsLetter((char)r) && r != '_')
        throw new Exception("Parse error, an Identifier expected");
      theTokenText.Append((char)r);
  
      while (true)
      {
        // Peeking first leaves the terminating character in the stream for NextToken.
        r = PeekChar();
        // end of stream
        if (r == -1)
        {
          theToken = Token.Id;
          return theToken;
        }
        if (!Char.IsLetterOrDigit((char)r))
        {
          if (r != '_')
          {    
            theToken = Token.Id;
            return theToken;
          }
        }
        ReadChar();
        theTokenText.Append((char)r);
      }
    }

    /// <summary>
    /// True if the parameter is a decimal digit, false otherwise.
    /// </summary>
    static public bool IsDecDigit(int c)
    {
      // Taking an int lets -1 from end of input simply fail the test.
      return '0' <= c && c <= '9';
    }

    /// <summary>
    /// True if the parameter is a hexadecimal digit, false otherwise.
    /// </summary>
    static public bool IsHexDigit(int c)
    {
      return ('0' <= c && c <= '9') ||
        ('a' <= c && c <= 'f') || 
        ('A' <= c && c <= 'F');
    }

    /// <summary>
    /// True if the parameter is an octal digit, false otherwise.
    /// </summary>
    static public bool IsOctDigit(int c)
    {
      return '0' <= c && c <= '7';
    }

    /// <summary>
    /// Returns the value of a given decimal digit.
    /// </summary>
    static public ulong DecNumber(char c)
    {
      // Also used for octal digits, whose values match their decimal ones.
      return (ulong)(c - '0');
    }

    /// <summary>
    /// Returns the value of a given hexadecimal digit.
    /// </summary>
    static public ulong HexNumber(char c)
    {
      switch(c)
      {
        case '0': return 0;
        case '1': return 1;
        case '2': return 2;
        case '3': return 3;
        case '4': return 4;
        case '5': return 5;
        case '6': return 6;
        case '7': return 7;
        case '8': return 8;
        case '9': return 9;
        case 'a': case 'A': return 10;
        case 'b': case 'B': return 11;
        case 'c': case 'C': return 12;
        case 'd': case 'D': return 13;
        case 'e': case 'E': return 14;
        case 'f': case 'F': return 15;
      }
      throw new System.ArgumentException("invalid hexadecimal digit");
    }

    private Token ReadNumber()
    {
      // A leading 0 picks the base: "0x" or "0X" starts hex, 0 plus an octal digit starts octal, 0
      // plus 8 or 9 is rejected, and a lone 0 is Dec 0.
      theTokenNumber = 0;
      int r = ReadChar();
      if (!IsDecDigit(r))
        throw new Exception("Parse error, a number expected");
      if (r == '0')
      {
        r = PeekChar();
        // reading a hex number
        if (r == 'x' || r == 'X')
        {
          ReadChar();
          // At least one hex digit must follow the x, so "0x;" throws.
          r = ReadChar();
          if (!IsHexDigit(r))
            throw new Exception("Parse error, invalid number");
          theTokenNumber = HexNumber((char)r);
          while (true)
          {
            r = PeekChar();
            if (!IsHexDigit(r))
            {
              theToken = Token.Hex;
              return theToken;
            }
            ReadChar();
            // Horner's rule, e.g. "0x1F": 1, then 1*16+15 = 31.
            theTokenNumber *= 16;
            theTokenNumber += HexNumber((char)r);
          }
        }
        else if (IsOctDigit(r))
        {
          ReadChar();
          theTokenNumber = DecNumber((char)r);
          while (true)
          {
            r = PeekChar();
            if (!IsOctDigit(r))
            {
              theToken = Token.Oct;
              return theToken;
            }
            ReadChar();
            // e.g. "017": 1, then 1*8+7 = 15, returned as Oct.
            theTokenNumber *= 8;
            theTokenNumber += DecNumber((char)r);
          }
        }
        else if (IsDecDigit(r))
          throw new Exception("Invalid number");

        // Reached for a single 0 followed by a non-digit, such as "0;".
        theToken = Token.Dec;
        return theToken;
      }
      theTokenNumber = DecNumber((char)r);
      while (true)
      {
        r = PeekChar();
        if (!IsDecDigit(r))
        {
          theToken = Token.Dec;
          return theToken;
        }
        ReadChar();
        theTokenNumber *= 10;
        theTokenNumber += DecNumber((char)r);
      }
    }

    private Token ReadSString()
    {
      theTokenText.Clear();
      int r = ReadChar();
      // Single-quoted strings have no escapes: everything up to the next quote, newlines included,
      // is kept, and '' gives an empty string.
      if (r != '\'')
        throw new Exception("Parse error, single quote expected");
      while (true)
      {
        r = ReadChar();
        if (r == -1)
          throw new Exception("End of input in a single-quote string");
        if (r == '\'')
          break;
        theTokenText.Append((char)r);
      }
      theToken = Token.SString;
      return theToken;
    }

    private Token ReadDString()
    {
      theTokenText.Clear();
      int r = ReadChar();
      if (r != '"')
        throw new Exception("Parse error, double quote expected");
      while (true)
      {
        r = ReadChar();
        if (r == -1)
          throw new Exception("End of input in a double-quote string");
        if (r == '"')
        {
          theToken = Token.DString;
          return theToken;
        }
        // A backslash keeps the following character literally, so "a\"b" yields a"b and "\n"
        // yields just n.
        if (r == '\\')
        {
          r = ReadChar();
          if (r == -1)
            throw new Exception("End of input in a single-quote string");
          theTokenText.Append((char)r);
          continue;
        }
        theTokenText.Append((char)r);
      }
    }
  
    private Token NextToken()
    {
      int r;
      // Loops only to skip whitespace and comments; every other path returns a token or throws.
      while (true)
      {
        r = PeekChar();
        switch(r)
        {
          case -1:
            theToken=Token.End;
            return theToken;
          // Single-character tokens are consumed here, while strings are left for their readers,
          // which consume the opening quote themselves.
          case ',':
            ReadChar();
            theToken=Token.Comma;
            return theToken;
          case ':':
            ReadChar();
            theToken=Token.Colon;
            return theToken;
          case ';':
            ReadChar();
            theToken=Token.Semicolon;
            return theToken;
          case '\'':
            return ReadSString();
          case '"':
            return ReadDString();
          case '=':
            ReadChar();
            theToken=Token.Is;
            return theToken;

          case '{':
            ReadChar();
            theToken = Token.CurlyOpen;
            return theToken;
          case '}':
            ReadChar();
            theToken = Token.CurlyClose;
            return theToken;

          // comments
          case '#':
            SkipToEndOfLine();
            continue;
          // After '/', the next character must be '*' for a block comment or '/' for a line
          // comment; any other use of '/' throws.
          case '/':
            ReadChar();
            r = PeekChar();
            if (r == '*')
            {
              ReadChar();
              while (true)
              {
                r = ReadChar();
                if (r == -1)
                  throw new Exception("end of input within a block comment");
                if (r == '*')
                {
                  r = PeekChar();
                  if (r == -1)
                    throw new Exception("end of input within a block comment");
                  if (r == '/')
                  {
                    ReadChar();
                    break;
                  }
                }
              }
              // continue applies to the enclosing while loop, so scanning resumes after the
              // comment.
              continue;
            }
            if (r == '/')
            {
              SkipToEndOfLine();
              continue;
            }
            throw new Exception("invalid operator");
        }
        // Characters no case matches land here: whitespace is consumed and skipped, anything else
        // ends the loop.
        if (!Char.IsWhiteSpace((char)r))
          break;
        ReadChar();
      }
      // Only letters and digits remain as valid starts; any other character, such as '(' or '[',
      // is an error.
      if (Char.IsLetter((char)r))
        return ParseId();
      if (Char.IsDigit((char)r))
        return ReadNumber();
      throw new Exception("Parse error, unrecognized character");
    }

    private string RequireId()
    {
      if (theToken != Token.Id)
        throw new Exception("parse error, Identifier expected");
      // The text is copied out before NextToken, which clears theTokenText for the next Id or
      // string.
      string r = theTokenText.ToString();
      NextToken(); // next token
      return r;
    }

    public void ReadDecl(ConfigObject container)
    {
      // A declaration is one or two identifiers followed by "= value;" for a property or "{ ... }"
      // for an object. With two identifiers both are passed on in order; with one, an empty string
      // goes first and the identifier second, e.g. "width = 640;" gives ("", "width").
      string n1 = RequireId();
      string n2;
      if (theToken == Token.Id)
        n2 = RequireId();
      else
      {
        n2 = n1;
        n1 = "";
      }
      switch(theToken)
      {
        case Token.Is:
          {
            NextToken(); // read the next token
            ConfigProperty p = new ConfigProperty(n1, n2);
            ReadPropertyValue(p);
            if (theToken != Token.Semicolon)
              throw new Exception("semicolon expected");
            NextToken(); // read the next token
            // The node is added only after its terminator is matched, so a parse error inside this
            // declaration throws before anything is added to container.
            container.AddProperty(p);
          }
          break;
        case Token.CurlyOpen:
          {
            NextToken(); // read the next token
            ConfigObject o = new ConfigObject(n1, n2);
            ReadDecls(o);
            if (theToken != Token.CurlyClose)
              throw new Exception("Curly close bracket expected");
            NextToken(); // read the next token
            container.AddObject(o);
          }
          break;
        default:
          throw new Exception("Parse error: invalid declaration");
      }
    }

    public void ReadDecls(ConfigObject x)
    {
      // Stops without consuming at end of input or at '}', leaving the caller to decide which is
      // allowed: inside braces an early end makes ReadDecl throw "Curly close bracket expected",
      // and a stray '}' at top level makes ReadFileContent fail.
      while (true)
        switch(theToken)
        {
          case Token.End:      // end of input
            return;
          case Token.Id:
            ReadDecl(x);
            break;
          case Token.CurlyClose:
            return;
          default:
            throw new Exception("invalid block");
        }
    }

    public void ReadPropertyValue(ConfigProperty x)
    {
      // Numbers are stored as their ulong value and theKind keeps the notation, e.g. 0x10 gives 16
      // with Kind.Hex while 16 gives 16 with Kind.Dec; identifiers and strings store their text.
      switch(theToken)
      {
        case Token.Id: 
          x.Value = theTokenText.ToString();
          x.theKind = ConfigProperty.Kind.Id;
          break;
        case Token.Dec: 
          x.Value = theTokenNumber;
          x.theKind = ConfigProperty.Kind.Dec;
          break;
        case Token.Hex:
          x.Value = theTokenNumber;
          x.theKind = ConfigProperty.Kind.Hex;
          break;
        case Token.Oct:
          x.Value = theTokenNumber;
          x.theKind = ConfigProperty.Kind.Oct;
          break;
        case Token.SString: 
          x.Value = theTokenText.ToString();
          x.theKind = ConfigProperty.Kind.SString;
          break;
        case Token.DString: 
          x.Value = theTokenText.ToString();
          x.theKind = ConfigProperty.Kind.DString;
          break;
        default:
          throw new Exception("Parse error, invalid property value");
      }
      NextToken(); // read the next token
    }

    public void ReadFileContent(ConfigObject x)
    {
      // Primes the lookahead that ReadDecls expects, then requires that parsing stopped at end of
      // input rather than at a '}'.
      NextToken(); // read the first token
      ReadDecls(x);
      if (theToken != Token.End) //end of input
        throw new Exception("Parse error, failed to parse a file content");
    }
  }
}
