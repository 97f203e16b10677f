/*
 * Compiles one C# source file into a DLL with the CodeDOM C# compiler, the paths and a resource
 * switch coming from the command line. Main parses the options, reads the whole input file and
 * passes its text to Compile. Compile trims every line, drops blank lines, and turns lines
 * starting with "#include " into extra assembly references. On compile errors it stores them in
 * LastErrors and throws, and Main catches that and prints each error.
 */
using System;
using System.IO;
using Microsoft.CSharp;
using System.CodeDom.Compiler;

using CommandLine;
using CommandLine.Text;

namespace app_CompileJournal
{
    class Options
    {
        [Option('f', "file", Required = true, HelpText = "Inputfile")]
        public string file { get; set; }

        [Option('o', "outputfile", Required = true, HelpText = "OutputFile")]
        public string outputfile { get; set; }

        [Option('r', "resource", DefaultValue = false, Required = false,
          HelpText = "NX Sign Resource include")]
        public bool res { get; set; }

        [HelpOption]
        public string GetUsage()
        {
            return HelpText.AutoBuild(this,
              (HelpText current) => HelpText.DefaultParsingErrorsHandler(this, current));
        }
    }

    class Program
    {
        public static CompilerErrorCollection LastErrors;
        static void Main(string[] args)
        {
            try
            {
                Options options = new Options();
                // Parsing fails when a required option is missing, and the process then ends with
                // exit code 1.
                if (!Parser.Default.ParseArguments(args, options))
                    Environment.Exit(1);

                if (File.Exists(options.file))
                {
                    using(StreamReader reader = new StreamReader(options.file))
                    {
                        try
                        {
                            Compile(reader.ReadToEnd(), options.outputfile, options.res);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                            // LastErrors stays null when the exception came from somewhere other
                            // than a failed compile, such as an I/O error, so only the message is
                            // printed then.
                            if (LastErrors!=null)
                            {
                                foreach (CompilerError error in LastErrors)
                                    Console.WriteLine("[{0}] <{1}:{2}> {3} ({4})\r\n", error.ErrorNumber, error.Line, error.Column, error.ErrorText, error.FileName);
                            }
                        }
                    }
                }
                else
                    Console.WriteLine("Source File not found: "+options.file);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes the compiled library to outputfile on disk and returns nothing. Failure is
        /// reported only by throwing.
        /// </summary>
        private static void Compile(string Content, string outputfile, bool embedResource)
        {
            string source = string.Empty;
            CodeDomProvider provider = new CSharpCodeProvider();
            CompilerParameters parameters = new CompilerParameters();
            parameters.CompilerOptions = "/target:library /optimize";
            parameters.GenerateExecutable = false;
            parameters.GenerateInMemory = false;
            parameters.IncludeDebugInformation = false;
            parameters.OutputAssembly = outputfile;
            parameters.ReferencedAssemblies.Add("mscorlib.dll");
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add("NXOpen.dll");
            parameters.ReferencedAssemblies.Add("NXOpen.UF.dll");
            parameters.ReferencedAssemblies.Add("NXOpen.Utilities.dll");
            parameters.ReferencedAssemblies.Add("NXOpenUI.dll");
            if (embedResource)
                parameters.EmbeddedResources.Add("Resources.resources");

            CompilerResults cr;


            // All three line-ending styles are split, so mixed files work. Because blank lines are
            // then dropped, line numbers in compiler errors count only the kept lines and may not
            // match the input file.
            string[] lines = Content.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            foreach (string line in lines)
            {
                // The match ignores case and works on the trimmed line, and the reference is
                // whatever follows the 9-character prefix, e.g. "#include Foo.dll" adds "Foo.dll".
                if (line.Trim().ToLower().StartsWith("#include "))
                    parameters.ReferencedAssemblies.Add(line.Trim().Substring(9));
                else if (line.Trim().Length>0)
                    source += line.Trim() + "\r\n";
            }
            cr = provider.CompileAssemblyFromSource(parameters, source);
            if (cr.Errors.HasErrors)
            {
                // The errors are kept in a static field so the caller can print them after
                // catching the exception below. Warnings alone don't fail the build.
                LastErrors = cr.Errors;
                throw new Exception("Compiler Error");
            }
  
        }
    }
}
