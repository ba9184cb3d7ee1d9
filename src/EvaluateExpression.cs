namespace EvaluateExpression{

    /// <summary>
    /// The public entry points are Calculate.Out(string) and Calculate.Out(string, bool).
    /// Out(string) always evaluates in radians.
    /// </summary>
    public class EvaluateExpression{
        //Run Out(string) or Out(string,bool)
        //bool is setting for degree<->radian toggle
    }

    /// <summary>
    /// All state is held in static fields, so each call to Out overwrites the pieces, the count and
    /// the result from the previous call.
    /// </summary>
    public class Calculate
    {
        //computing expression...
        static string equ;
        static string equOut;
        static int pmax;//Max(expression)

        static bool radian;//angle mode ( true = radian, false = degree )
        static string err0;//error message
        /// <summary>
        /// Pieces are stored from index 1 to pmax, and index 0 is never written. Tokens past index
        /// 999 do not fit.
        /// </summary>
        static string[] equPiece=new string[1000];//Expression analysis pieces
        static string[] equCat=new string[1000];//Expression analysis types : n=value,f=function,r=operator

        /// <summary>
        /// Angles are in radians. Any exception during evaluation is caught, and err0 is returned
        /// instead of a number.
        /// </summary>
        public static string Out(string expression)
        {
            equ = expression;
            radian = true;
            err0   = "Evaluation Impossible";

            try
            {
                disassemble();//analysis equation
                // Error strings returned by fourfunc or execfunc are not numbers, so the next
                // double.Parse on them throws. That exception is caught below, so the caller gets
                // err0.
                execute();//operation processing
            }
            catch
            {
                equOut = err0;
            }
            
            return(equOut);
        }

        /// <summary>
        /// angleMode true means radians and false means degrees. radian is set before disassemble,
        /// which does not read it.
        /// </summary>
        public static string Out(string expression, bool angleMode)
        {
            equ = expression;
            radian = angleMode;
            err0   = "Evaluation Impossible";
            
             try
            {
                disassemble();//analysis equation
                execute();//operation processing
            }
            catch
            {
                equOut =err0;
            }
            
            return(equOut);
        }

        //Expression analysis
        static void disassemble()
        {
            // Indexing starts at 1, so with pmax at 0, equPiece[pmax] reads the unused slot 0,
            // which is never ")". A leading sign is therefore treated as part of a number.
            pmax = 0;               //Initialization of the analysis piece Max

            if (equ == null)
            {
                equ = "";
            }

            //remove white spaces.
            equ = equ.Replace(" ", "");

            //many functions are not case sensitive, so we collect it.
            equ = equ.ToLower();

            //input "!" expression to "!1",..........
            equ = equ.Replace("!", "!1");

            //first letter "-" control.
            if (equ.StartsWith("-", System.StringComparison.Ordinal))
            {
                // A leading minus becomes a subtraction from zero. For example, "-2*3" becomes
                // "0-2*3".
                equ = ("0" + equ);
            }
            else if (equ.StartsWith("+", System.StringComparison.Ordinal))
            {
                equ = equ.Substring(1, equ.Length - 1);
            }

            //"(-" , "(+" case control.
            equ = equ.Replace("(-", "(0-");
            equ = equ.Replace("(+", "(");

            //analysis normal value, constant, function
            int i;//loop counter
            int l = equ.Length;//expression length
            // These characters always end the current token and are stored as single operator
            // pieces of category "r".
            string opr1 = "()^*/!";//delimiter category.(62)
            string opr2 = "+-";
            string target = "";

            for (i = 1; i <= l; i++)
            {
                string textEqu = equ.Substring(i - 1, 1);//delimiter system.Mid

                //normal operator or function
                if (opr1.IndexOf(textEqu) != -1)
                {
                    if (target != "")
                    {
                        target = replaceConst(target);                 //const replace
                        equPiece[pmax = pmax + 1] = target;            //add value list
                        equCat[pmax] = judgeNorF(target);              //judge normal or function, add category list
                        target = "";
                    }

                    equPiece[pmax = pmax + 1] = textEqu;        //add value or function list
                    equCat[pmax] = "r";                         //add category list
                }

                //add sign
                else if (opr2.IndexOf(textEqu) != -1)
                {
                    // "+" or "-" stays inside the token when it starts a value or follows a number's
                    // exponent "e". This keeps "1e-5" as one number. After ")", the sign is always
                    // treated as an operator.
                    if ((target == "" || (target.Substring(target.Length-1,1)=="e" && judgeNorF(target.Substring(0,target.Length-1))=="n"))//target blank or number's exponent
                         && equPiece[pmax] != ")")//sign
                    {
                        target = target + textEqu;
                    }

                    else
                    {
                        if (target != "")
                        {
                            target = replaceConst(target);                 //const replace
                            equPiece[pmax = pmax + 1] = target;            //add value list
                            equCat[pmax] = judgeNorF(target);              //judge normal or function, add category list
                            target = "";
                        }

                        equPiece[pmax = pmax + 1] = textEqu;        //add value or function list
                        equCat[pmax] = "r";                         //add category list
                    }
                }
                    
                else
                {
                    // Letters, digits and "." are gathered until a delimiter. A name such as "sin"
                    // therefore becomes one piece, which judgeNorF marks "f" because it does not
                    // parse as a number.
                    target = target + textEqu;
                }
            }//End For

            // The last token has no delimiter after it, so it is flushed here.
            if (target != "")
            {
                target = replaceConst(target);                 //const replace
                equPiece[pmax = pmax + 1] = target;            //add value list
                equCat[pmax] = judgeNorF(target);              //judge normal or function, add category list
            }
        }

        //Normal value, or function judge.
        static string judgeNorF(string testPiece)
        {
            try
            {
                // The result only matters for whether parsing succeeds. Anything that does not
                // parse, including names that are not constants or functions, is marked "f".
                double.Parse(testPiece);
                return ("n");
            }
            catch
            {
                return ("f");
            }
        }

        //Constant replace.
        static string replaceConst(string testPiece)
        {
            string test;

            // Constant names are swapped for their numeric text before classification, so they are
            // marked "n". Names not listed here pass through unchanged.
            switch (testPiece)
            {
                //constant
                case "pi"  : double pi = System.Math.PI; test=pi.ToString(); break;
                case "en"  : double en = System.Math.E;  test=en.ToString(); break;
                case "c"   : double c  = 299792458;      test=c.ToString();  break;
                case "ec"  : double ec = 1.60217733e-19; test=ec.ToString(); break;
                case "me"  : double me = 9.1093897e-31;  test=me.ToString(); break;
                case "na"  : double na = 6.0221367e+23;  test=na.ToString(); break;
                case "kb"  : double kb = 1.380658e-23;   test=kb.ToString(); break;
                case "g"   : double g  = 9.806;          test=g.ToString();  break;
                case "rg"  : double rg = 8.31451;        test=rg.ToString(); break;
                case "h"   : double h  = 6.6260755e-34;  test=h.ToString();  break;
                case "hb"  : double hb = 1.054572669125102e-34; test=hb.ToString();  break;
                case "f"   : double f  = 96485.309;      test=f.ToString();  break;
                case "gu"  : double gu = 6.67259e-11;    test=gu.ToString(); break;
                case "mb"  : double mb = 9.2740154e-24;  test=mb.ToString(); break;
                case "mn"  : double mn = 5.0507866e-27;  test=mn.ToString(); break;
                default: test = testPiece; break;
            }
            return(test);
        }

        //Operation processing
        static void execute()
        {
            // p holds the position of the last "(" seen during the scan. When a ")" is reached, p
            // therefore marks the innermost pair.
            int i=0;
            int p=1;
            int j,k;

            // No piece, or one piece that is not a value, is not an expression.
            if (pmax<=1 && judgeNorF(equPiece[pmax])=="f")
            {
                equPiece[1]=err0;
            }

            //"(" or ")" control loop.
            while (pmax>1)
            {
                //Creating an equation
                string txt="";

                for (k=1;k<=pmax;k++)
                {
                    txt=txt+equPiece[k];
                }

                //case haven't "("
                if (txt.IndexOf("(")==-1)
                {
                    equPiece[1] = fourfunc(1,pmax);
                    pmax=1;
                }
                
                //case have "(" or ")"
                else
                {
                    // i scans forward by one piece per turn of the outer loop. It resets to 0
                    // after each pair is collapsed, because the list has shifted.
                    // Slots past pmax hold stale pieces, so a ")" there is not matched. With no
                    // ")" left, the scan runs off the array and the caller gets err0.
                    i=i+1;

                    switch (equPiece[i])
                    {
                            //Search start position
                        case "(" : p=i; break;

                            //Search end position
                        case ")" when i<=pmax : 
                            int pend=i;
                            int pmove;
                            // The inside of the pair is reduced into the slot that held "(".
                            equPiece[p] = fourfunc(p+1,pend-1);//Content of the boundary in value

                            // When a function name comes before "(", the function result replaces
                            // the name. Everything from "(" to ")" is then removed. For example,
                            // with pieces sin ( 0 ) at 1..4, p=2 and pend=4, so pmove=3 and pmax
                            // falls by 3, down to 1.
                            if (equCat[p-1]=="f")//have function
                            {
                                equPiece[p-1] = execfunc(equPiece[p-1],equPiece[p]);//Calculation processing value when function existence
                                pmove = pend-p+1;

                                //List move.
                                for (j=p; j<=(pmax-pmove); j++)
                                {
                                    equPiece[j] = equPiece[j+pmove];
                                    equCat[j] = equCat[j+pmove];
                                }
                            }

                            else
                            {
                                // Without a function, the value stays at p, and the pieces
                                // p+1..pend are closed up. For example, ( 5 ) at 1..3 gives
                                // pmove=2.
                                pmove = pend-p;

                                //List move.
                                for (j=(p+1); j<=(pmax-pmove); j++)
                                {
                                    equPiece[j] = equPiece[j+pmove];
                                    equCat[j] = equCat[j+pmove];
                                }
                            }

                            pmax-=pmove;
                            outEqu();
                            i=0;

                            break;
                    }
                }

            }//End While
            
            equOut=equPiece[1];
        }

        //Calculation processing of four arithmetic
        static string fourfunc(int istart, int iend)
        {
            // Precedence runs in this order: factorial, then power, then * and /, then + and -.
            // Within each level, the leftmost operator is reduced first, so "2^3^2" gives 64 and
            // "8/2/2" gives 2.
            string wkstr;
            int i,wp;

            //Factorial operation
            do
            {
                wp=0;

                // Operators are searched only strictly inside the range, because an operator needs
                // a piece on each side.
                for (i=istart+1;i<=(iend-1);i++)
                {
                    if (equPiece[i] == "!")//judge factorial
                    {
                        wp = i;
                        // Setting i to iend stops the search at the first match.
                        i = iend;
                    }
                }

                if (wp>1)
                {
                    double kaijyo = 1;

                    // A value that is not a whole number of 0 or more, such as "2.5" or "-3", gives
                    // "Syntax Error". The dummy right operand "1" is never read.
                    if (double.Parse(equPiece[wp-1]) == System.Math.Floor(double.Parse(equPiece[wp-1])) && double.Parse(equPiece[wp-1]) >= 0)
                    {
                        for (i=2;i<=double.Parse(equPiece[wp-1]);i++)
                        {
                            kaijyo = kaijyo * i;
                        }
                        wkstr=kaijyo.ToString();
                    }
                    else
                    {
                        wkstr = "Syntax Error";
                    }

                    equPiece[wp-1] = wkstr;//Save the results.

                    // Each reduction removes the operator and its right operand, so later pieces
                    // shift left by 2 and iend drops by 2.
                    if ((iend>=wp+2))
                    {
                        for (i=wp; i<=(iend-2); i++)
                        {
                            equPiece[i] = equPiece[i+2];
                            equCat[i] = equCat[i+2];//move "!"
                        }
                    }

                    iend = iend-2;
                }
            }while (wp!=0);

            //calculations "power"
            do
            {
                wp=0;

                for (i=istart+1;i<=(iend-1);i++)
                {
                    if (equPiece[i] == "^")//judge "power"
                    {
                        wp = i;
                        i = iend;
                    }
                }

                if (wp>1)
                {
                    // Results go back into the list as text and are parsed again at the next step.
                    // Precision and format therefore follow double.ToString and double.Parse in
                    // the current culture.
                    wkstr = System.Math.Pow(double.Parse(equPiece[wp-1]),double.Parse(equPiece[wp+1])).ToString();

                    equPiece[wp-1] = wkstr;//Save the results.

                    if ((iend>=wp+2))
                    {
                        for (i=wp; i<=(iend-2); i++)
                        {
                            equPiece[i] = equPiece[i+2];
                            equCat[i] = equCat[i+2];//move "^"
                        }
                    }

                    iend = iend-2;
                }
            }while (wp!=0);

            //calculations "* or /"
            do
            {
                wp=0;

                for (i=istart+1;i<=(iend-1);i++)
                {
                    if (equPiece[i] == "*" || equPiece[i] == "/")//judge "* or /"
                    {
                        wp = i;
                        i = iend;
                    }
                }

                if (wp>1)
                {
                    if (equPiece[wp] == "*")
                    {
                        wkstr = (double.Parse(equPiece[wp-1]) * double.Parse(equPiece[wp+1])).ToString();
                    }
                    else
                    {
                        wkstr = (double.Parse(equPiece[wp-1]) / double.Parse(equPiece[wp+1])).ToString();
                    }

                    equPiece[wp-1] = wkstr;//Save the results.

                    if ((iend>=wp+2))
                    {
                        for (i=wp; i<=(iend-2); i++)
                        {
                            equPiece[i] = equPiece[i+2];
                            equCat[i] = equCat[i+2];//move "* or /"
                        }
                    }

                    iend = iend-2;
                }
            }while (wp!=0);

            //calculations "+ or -"
            do
            {
                wp=0;

                for (i=istart+1;i<=(iend-1);i++)
                {
                    if (equPiece[i] == "+" || equPiece[i] == "-")//judge "+ or -"
                    {
                        wp = i;
                        i = iend;
                    }
                }

                if (wp>1)
                {
                    if (equPiece[wp] == "+")
                    {
                        wkstr = (double.Parse(equPiece[wp-1]) + double.Parse(equPiece[wp+1])).ToString();
                    }
                    else
                    {
                        wkstr = (double.Parse(equPiece[wp-1]) - double.Parse(equPiece[wp+1])).ToString();
                    }

                    equPiece[wp-1] = wkstr;//Save the results.

                    if ((iend>=wp+2))
                    {
                        for (i=wp; i<=(iend-2); i++)
                        {
                            equPiece[i] = equPiece[i+2];
                            equCat[i] = equCat[i+2];//move "+ or -"
                        }
                    }

                    iend = iend-2;
                }
            }while (wp!=0);

            // After every level is reduced, the range's value is left in its first slot.
            return(equPiece[istart]);
        }

        //Execution of function.
        static string execfunc(string func, string num)
        {
            double degree;//for radian<->degree convert.

            if (!radian)//degree operation
            {
                // This is pi/180. Trig arguments are multiplied by it, and inverse trig results
                // are divided by it, so both take and return degrees in degree mode. Hyperbolic
                // and other functions ignore the angle mode.
                degree = 0.017453292519943295;//degree to radian
            }
            else
            {
                degree = 1;
            }

            switch (func)//many functions.
            {
                case "sin": return(System.Math.Sin(degree*(double.Parse(num))).ToString());
                case "cos": return(System.Math.Cos(degree*(double.Parse(num))).ToString());
                case "tan": return(System.Math.Tan(degree*(double.Parse(num))).ToString());
                case "cosec": return((1d/System.Math.Sin(degree*(double.Parse(num)))).ToString());
                case "sec": return((1d/System.Math.Cos(degree*(double.Parse(num)))).ToString());
                case "cot": return((1d/System.Math.Tan(degree*(double.Parse(num)))).ToString());
                // "log" and "ln" are both the natural logarithm.
                case "log":
                case "ln" :
                        if (double.Parse(num) > 0)
                        {
                            return(System.Math.Log(double.Parse(num)).ToString());
                        }
                        else { return(err0); }
                case "log10":
                        if (double.Parse(num) > 0)
                        {
                            return(System.Math.Log10(double.Parse(num)).ToString());
                        }
                        else { return(err0); }
                case "exp": return(System.Math.Exp(double.Parse(num)).ToString());
                case "abs": return(System.Math.Abs(double.Parse(num)).ToString());
                case "asin":
                        if (System.Math.Abs(double.Parse(num)) <= 1)
                        {
                            return((System.Math.Asin(double.Parse(num)) / degree).ToString());
                        }
                        else { return(err0); }
                case "acos":
                        if (System.Math.Abs(double.Parse(num)) <= 1)
                        {
                            return((System.Math.Acos(double.Parse(num)) / degree).ToString());
                        }
                        else { return(err0); }
                case "atan": return((System.Math.Atan(double.Parse(num)) / degree).ToString());
                case "sinh": return(System.Math.Sinh(double.Parse(num)).ToString());
                case "cosh": return(System.Math.Cosh(double.Parse(num)).ToString());
                case "tanh": return(System.Math.Tanh(double.Parse(num)).ToString());
                // asinh(x) = ln(x + sqrt(x²+1)). For example, x=0 gives ln 1 = 0.
                case "asinh": return(System.Math.Log(double.Parse(num) + System.Math.Sqrt(double.Parse(num) * double.Parse(num) + 1d)).ToString());
                case "acosh":
                        if (double.Parse(num) >= 1)
                        {
                            return(System.Math.Log(double.Parse(num) + System.Math.Sqrt(double.Parse(num) * double.Parse(num) - 1d)).ToString());
                        }
                        else { return(err0); }
                case "atanh":
                        if (System.Math.Abs(double.Parse(num)) < 1)
                        {
                            // atanh(x) = ½·ln((1+x)/(1−x)). The domain check excludes |x| ≥ 1,
                            // where the quotient is zero, negative or infinite.
                            return((System.Math.Log((1d + double.Parse(num)) / (1d - double.Parse(num))) / 2d).ToString());
                        }
                        else { return(err0); }
                case "ceil":
                case "ceiling": return(System.Math.Ceiling(double.Parse(num)).ToString());
                case "floor" : return(System.Math.Floor(double.Parse(num)).ToString());
                case "fix":
                case "truncate": return(System.Math.Truncate(double.Parse(num)).ToString());
                // Math.Round with one argument rounds midpoints to the nearest even number, so 2.5
                // gives 2.
                case "round" : return(System.Math.Round(double.Parse(num)).ToString());
                case "sign" : return(System.Math.Sign(double.Parse(num)).ToString());
                case "sqrt":
                        if (double.Parse(num) >= 0)
                        {
                            return(System.Math.Sqrt(double.Parse(num)).ToString());
                        }
                        else { return(err0); }
                // An unknown name returns err0 as text. A later double.Parse then throws, so the
                // whole result becomes err0.
                default: return(err0);
            }
        }

        //Build calculation expression
        static void outEqu()
        {
            int i;
            string txt = "";

            for (i=1; i<=pmax; i++)
            {
                txt=txt+equPiece[i];
            }
        }
    }
}
