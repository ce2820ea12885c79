/*
 * Provides two AutoCAD commands that work as a pair. ST places four key=value text labels on a
 * "slide_control" layer at a picked point. ws reads such labels back from a user selection and
 * writes a staged, transient model text file from them. ws takes Duration, Steps, Time and EL from
 * labels on that layer and one number from a text on layer SHEJISHUIWEI, and keeps built-in
 * defaults equal to the ST labels for anything not selected. It then loads per-layer material
 * values from a comma-separated file over a table of defaults, derives stage times and a
 * three-point boundary series, and writes every output section in one set order.
 */
using System;

using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System.IO;

namespace DamStability.Loads
{      
    /// <summary>
    /// Has no fields, so the two commands share no in-memory state; values pass from ST to ws only
    /// through the text entities in the drawing, and material data comes from a separate file.
    /// </summary>
    class slide6
    {
        /// <summary>
        /// Draws the control labels that ws later parses. The first label sits at the picked point
        /// and each next one is 5 drawing units lower, at y, y-5, y-10 and y-15 with z forced to 0.
        /// Its values match the defaults in ws, so running ws on these unedited labels gives the
        /// same output as selecting none. A user edits the numbers after placing them.
        /// </summary>
        [CommandMethod("ST")]        

        public void slide_control()
        {
            Database dwg = HostApplicationServices.WorkingDatabase;
                                  
            // Only X and Y of the picked point are used; the labels are always placed in the z = 0
            // plane.
            Point2d point = common.ReadPoint2d();
            double x = point.X;
            double y = point.Y;
            // This name must match, exactly and with the same case, the string ws compares against
            // Entity.Layer, or ws ignores every label drawn here.
            ObjectId layerId = common.AddLayer("slide_control", 6, dwg);
            common.SetCurrentLayerById(layerId, dwg);

            // Each label keeps the Key=Value form ws splits on '=' or ','; the key spellings
            // Duration, Steps, Time and EL are the only ones ws recognises.
            common.ToModelSpace(common.DBTextMid(new Point3d(x, y, 0), "Duration=30", 3.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(x, y - 5, 0), "Steps=20", 3.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(x, y - 10, 0), "Time=20", 3.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(x, y - 15, 0), "EL=30.00", 3.0));
            // The current layer is switched to slide_control only while the four labels are
            // created, then set back to layer "0" so later drawing does not land on the control
            // layer.
            LayerTableRecord layer = common.GetLayer("0", dwg);
            common.SetCurrentLayer(layer, dwg);
        }

        /// <summary>
        /// Collects control values from selected texts, builds the stage and boundary arrays,
        /// merges material data from a text file into a defaults table, and writes the model file
        /// in one pass. Inputs the user does not select keep their defaults, and the file is
        /// written even when the selection is cancelled.
        /// </summary>
        [CommandMethod("ws")]
        /************************************************/
        //写入数值计算文件
        /************************************************/
        
        public void write_slide_inputfile()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Entity ent = null;
            // The selection may hold any entity types; filtering by exact type and by layer
            // happens in the loop below, so the user can window-select a whole area.
            PromptSelectionResult psr = ed.GetSelection();
            // This instance serves first only as a type sample for the comparison below and is
            // then replaced by each text read.
            DBText dbtext = new DBText();

            // These defaults equal the ST labels; designLevel 40.0 is used only when no text on
            // layer SHEJISHUIWEI is selected.
            double duration = 30.0; int steps = 20; double time = 20.0; double EL = 30.0;double designLevel=40.0;
            // On any status other than OK, such as a cancel, the transaction is skipped and every
            // value keeps its default.
            if (psr.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet sset = psr.Value;
                    foreach (ObjectId id in sset.GetObjectIds())
                    {
                        // The third argument lets erased objects be opened as well.
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        // The comparison is an exact type match, so classes derived from DBText,
                        // such as attribute definitions, are not treated as labels.
                        if (ent.GetType() == dbtext.GetType())
                        {
                            //判断为DBTEXT类实体
                             
                            if (ent.Layer == "slide_control")
                            {
                                // The same id is opened a second time, now cast to DBText, so its
                                // TextString can be read.
                                dbtext = trans.GetObject(id, OpenMode.ForRead, true) as DBText;
                                // Splitting on either separator gives, for "EL=30.00", the fields
                                // ["EL", "30.00"], so EL becomes 30.0; for "Steps=20", steps
                                // becomes 20. Texts whose first field matches none of the four
                                // keys are skipped without reading a second field.
                                string[] fields = dbtext.TextString.Split(',', '=');  // 将label按分隔符分开
                                // The checks are independent and run in selection order, so when
                                // two labels share a key the one processed last sets the value.
                                if (fields[0] == "Duration") duration = double.Parse(fields[1]);
                                if (fields[0] == "Steps") steps = int.Parse(fields[1]);
                                if (fields[0] == "Time") time = double.Parse(fields[1]);
                                if (fields[0] == "EL") EL = double.Parse(fields[1]);
                            }
                            // A text can sit on only one layer, so at most one of the two layer
                            // branches runs for each entity.
                            if (ent.Layer == "SHEJISHUIWEI")
                            {
                                dbtext = trans.GetObject(id, OpenMode.ForRead, true) as DBText;
                                // The whole string is parsed as one number, so "40" gives 40.0;
                                // that value becomes the first boundary value, at time 0.
                                designLevel = double.Parse(dbtext.TextString);
                            }
                        }
                    }
                    // The texts are only read, so they are opened for read and not changed.
                    trans.Commit();
                }
            }

            //生成时间序列数组，和步数(阶段数）
            double steptime = duration / steps;
            // One entry per step; it feeds the Stage_time lines, which must line up with the other
            // stage lists written below.
            double[] stage = new double[steps];
            for (int i = 0; i < steps; i++)
            {
                // Stage i ends at steptime*(i+1), so the last stage ends exactly at duration. With
                // Duration 30 and Steps 20, steptime is 1.5 and the stage times are 1.5, 3.0, …
                // 30.0. With Steps 0 the array is empty and no stage lines are written.
                stage[i] = steptime * (i + 1);
            }

            #region  定义土层层数为layerCount=20
            // Also sets the line count of the material types, anchor types, correlation and
            // generalised Hoek-Brown sections, which must agree with the nummaterials and
            // numanchors headers.
            int layerCount = 20;           //土层层数
            // Indexed [property, layer]. The material output maps row 0 to c, 1 to phi, 2 to uw, 3
            // to both gw_ks and SK, 4 to gw_wc and 5 to gw_mv.
            double[,] mat = new double[6, layerCount];
            for (int i = 0; i < layerCount; i++)
            {
                // Every layer starts with identical values, so a layer the file does not cover is
                // written with these numbers.
                mat[0, i] = 1;
                mat[1, i] = 35;
                mat[2, i] = 20;
                mat[3, i] = 1e-7;
                mat[4, i] = 0.4;
                mat[5, i] = 0.0002;

            }
            #endregion

            #region 读取材料属性文件
            // The first line holds "layer count,column count". Each following line gives one
            // layer's values in row order, overwriting the defaults for the first fileLayerCount
            // layers only; layers past fileLayerCount keep the defaults.
            using StreamReader sr = File.OpenText(@"C:\CYDAREL\SLIDE_MAT_UTF8.txt");
            // File.OpenText reads the file as UTF-8, and the path is fixed, so the command depends
            // on that file being present at that location.
            string header = sr.ReadLine();
            string[] headerFields = header.Split(',');
            // fileLayerCount above 20 or fileColumnCount above 6 runs past the bounds of mat and
            // throws. A short line in the file throws on lineFields[j].
            int fileLayerCount = Int32.Parse(headerFields[0]);           //土层层数
            // Only the first fileColumnCount properties of each layer are read; the rest keep
            // their defaults. With a header of "3,2", c and phi are set for layers 1 to 3 and
            // every other value stays as set above.
            int fileColumnCount = Int32.Parse(headerFields[1]);           //  c、f 列数

            // Each pass consumes one line, so data lines must follow the header with no blank or
            // comment lines between them.
            for (int i = 0; i < fileLayerCount; i++)
            {
                string line = sr.ReadLine();
                string[] lineFields = line.Split(',');
                for (int j = 0; j < fileColumnCount; j++)
                {
                    // Field j of a line goes to row j, so file columns must come in the order c,
                    // phi, uw, ks, wc, mv to land in the right output fields; fields beyond
                    // fileColumnCount are ignored.
                    mat[j, i] = Double.Parse(lineFields[j]);
                }
            }

            // The reader is closed here, or when the command ends if a line fails to parse.
            sr.Close();
            #endregion

            #region 水位边界条件
            const int boundaryPoints = 3;//边界条件点数
            // Rows are (time, value) pairs. With the defaults they are (0, 40), (20, 30) and (30,
            // 30): the value moves from designLevel at time 0 to EL at Time and then holds at EL
            // until Duration.
            double[,] boundary = new double[boundaryPoints, 2] { { 0.0, designLevel }, { time, EL }, { duration, EL } };
            #endregion


            // FileMode.Create below creates this file or truncates an existing one, so each run
            // replaces the previous output completely.
            string path = @"C:\CYDAREL\transient11+111.sli";

            FileStream stream = new FileStream(path, FileMode.Create);

            // StreamWriter with no encoding given writes UTF-8 without a byte order mark.
            StreamWriter txtWriter = new StreamWriter(stream);

            #region 输出模型描述
            // Sections follow in a fixed order, each a header line ending in a colon with indented
            // entries under it and blank lines between sections; values are plain literals except
            // where loops or variables supply them.
            txtWriter.WriteLine("");
            txtWriter.WriteLine("model description:");
            txtWriter.WriteLine("  version: 6.037");
            txtWriter.WriteLine("  methods: 3");
            txtWriter.WriteLine("  units: metric");
            txtWriter.WriteLine("  seismic: 0");
            txtWriter.WriteLine("  seismicv: 0");
            txtWriter.WriteLine("  water: groundwater");
            txtWriter.WriteLine("  direction: right to left");
            txtWriter.WriteLine("  tolerance: 0.005");
            txtWriter.WriteLine("  maxiter: 50");
            txtWriter.WriteLine("  malpha: 1");
            txtWriter.WriteLine("  tensile check: 0");
            txtWriter.WriteLine("  tensile percentage: 95");
            txtWriter.WriteLine("  corpeng_check: 0");
            txtWriter.WriteLine("  corpeng_val: 0");
            txtWriter.WriteLine("  apply_support_to_interslice: 0");
            txtWriter.WriteLine("  check_piezo_surface_intersection: 0");
            txtWriter.WriteLine("  correctradius: 0");
            txtWriter.WriteLine("  correctnormal: 1");
            txtWriter.WriteLine("  check_min_lambda: 0");
            txtWriter.WriteLine("  check_max_lambda: 0");
            txtWriter.WriteLine("  min_lambda: -0.1");
            txtWriter.WriteLine("  max_lambda: 6");
            txtWriter.WriteLine("  check_discard_below_fs: 0");
            txtWriter.WriteLine("  check_discard_above_fs: 0");
            txtWriter.WriteLine("  discard_below_fs_val: 0.1");
            txtWriter.WriteLine("  discard_above_fs_val: 1");
            txtWriter.WriteLine("  init_trial_fs: 1");
            txtWriter.WriteLine("  max_change_fs: 0.5");
            txtWriter.WriteLine("  min_fs_iter: 0.1");
            txtWriter.WriteLine("  check_min_fs_iter: 0");
            txtWriter.WriteLine("  check_max_change_fs: 0");
            txtWriter.WriteLine("  check_min_slice_weight: 0");
            txtWriter.WriteLine("  check_min_slice_width: 0");
            txtWriter.WriteLine("  check_max_base_angle: 0");
            txtWriter.WriteLine("  min_slice_weight: 0.001");
            txtWriter.WriteLine("  min_slice_width: 0.001");
            txtWriter.WriteLine("  max_base_angle: 80");
            txtWriter.WriteLine("  steffensen: 1");
            txtWriter.WriteLine("  gammaw: 9.81");
            txtWriter.WriteLine("  maxnegporepressure: 1");
            txtWriter.WriteLine("  usemaxnegporepressure: 1");
            txtWriter.WriteLine("  mode: 0");
            txtWriter.WriteLine("  search: 0");
            txtWriter.WriteLine("  circularsearch: 2");
            txtWriter.WriteLine("  datamode: 1");
            // This count and the per-material loops below all rely on layerCount being 20, as do the
            // 20 material and support colour lines.
            txtWriter.WriteLine("  nummaterials: 20");
            txtWriter.WriteLine("  numanchors: 20");
            txtWriter.WriteLine("  discretized: 0");
            txtWriter.WriteLine("  fea mesh exists: 0");
            txtWriter.WriteLine("  probability_analysis: 0");
            txtWriter.WriteLine("  sensitivity analysis: no");
            txtWriter.WriteLine("  random_type: 0");
            txtWriter.WriteLine("  random_method: 0");
            txtWriter.WriteLine("  with_ru: 1");
            txtWriter.WriteLine("  seismic_stage2: 0");
            txtWriter.WriteLine("  transient: yes");
            txtWriter.WriteLine("  design_selection: 0");
            txtWriter.WriteLine("  singlesource: 1");
            txtWriter.WriteLine("  advanced_options: yes");
            txtWriter.WriteLine("  advanced_options_type: 0");
            txtWriter.WriteLine("  advanced_options_rdd_method: 0");
            txtWriter.WriteLine("  time_units: days");
            txtWriter.WriteLine("  permeability_units_imperial: feet/second");
            txtWriter.WriteLine("  permeability_units_metric: meters/second");
            txtWriter.WriteLine("  use_date_for_stages: 0");
            // Each of the four stage blocks writes exactly steps entries numbered from 1, so their
            // indices stay aligned.
            txtWriter.WriteLine("  stage_names: " + steps.ToString());
            for (int i = 0; i < steps; i++)
                txtWriter.WriteLine("   Stage_number" + (i + 1).ToString() + ": Stage " + (i + 1).ToString());
            for (int i = 0; i < steps; i++)
                txtWriter.WriteLine("   Stage_calculate" + (i + 1).ToString() + ": yes");
            for (int i = 0; i < steps; i++)
                txtWriter.WriteLine("   Stage_time" + (i + 1).ToString() + ": " + stage[i].ToString());
            // Every stage gets the same value, the current date, so output for identical inputs
            // differs from one day to the next.
            for (int i = 0; i < steps; i++)
                txtWriter.WriteLine("   Stage_date" + (i + 1).ToString() + ": " + System.DateTime.Now.ToString("yyyy_MM_dd"));


            txtWriter.WriteLine("");
            #endregion

            txtWriter.WriteLine("");
            txtWriter.WriteLine("side force function:");
            txtWriter.WriteLine("  type: half_sine");

            txtWriter.WriteLine("");

            txtWriter.WriteLine("material types:");
            // One line per layer, numbered from 1; soil i+1 takes column i of mat. The same mat[3,
            // i] value is written for both gw_ks and SK.
            for (int i = 0; i < layerCount; i++)
                txtWriter.WriteLine("  soil" + (i + 1).ToString() + " = type: 0 water: 1 wtable: 0 " + "c: " + mat[0, i].ToString()
                    + " phi: " + mat[1, i].ToString() + " uw: " + mat[2, i].ToString() + " hutype: 0 gw_mode: 0 gw_user_index: -1 gw_k_ratio: 1 gw_k_angle: 0 gw_ks: " 
                    + mat[3, i].ToString() + " SK: " + mat[3, i].ToString() + " STYPE: General gw_wc: " + mat[4, i].ToString() + " gw_wcr: 0 gw_usemv: 1 gw_mv: " + mat[5, i].ToString() +" gw_use_wc_for_phib: 0 gw_phi_b: 0 gw_aev: 0 withru: 0");
            
            txtWriter.WriteLine("");

            // From here to the bc section, most blocks are fixed text with zero counts or empty
            // bodies.
            txtWriter.WriteLine("design standard array:");
            txtWriter.WriteLine("0");
            txtWriter.WriteLine("  name: None ");
            txtWriter.WriteLine("");

            txtWriter.WriteLine("probability settings:");
            txtWriter.WriteLine("  sampling_method: 0");
            txtWriter.WriteLine("  number_of_samples: 1000");
            txtWriter.WriteLine("  analysis_type: 0");


            txtWriter.WriteLine("");
            txtWriter.WriteLine("strength functions:");

            txtWriter.WriteLine("");

            txtWriter.WriteLine("start discrete strength fns:");
            txtWriter.WriteLine("  num: 0");
            txtWriter.WriteLine("");

            txtWriter.WriteLine("end discrete strength fns:");
            txtWriter.WriteLine("");
            txtWriter.WriteLine("modified snowden strength functions:");
            txtWriter.WriteLine("  numfunctions: 0");
            txtWriter.WriteLine("");

            txtWriter.WriteLine("user defined support:");
            txtWriter.WriteLine("");

            txtWriter.WriteLine("user defined water method:");
            txtWriter.WriteLine("");

            //加边界条件

            txtWriter.WriteLine("user defined bc:");
            // The num field must equal the number of val lines written below, so it comes from
            // boundaryPoints rather than a literal.
            txtWriter.WriteLine("1  id: 1  bctype: 7  elev_check: 1  num: " + boundaryPoints.ToString() + "  name: User Defined 1 ");
            // Each line writes the value column before the time column, the reverse of the order
            // stored in boundary, which is (time, value).
            for (int i = 0; i < boundaryPoints; i++)
                txtWriter.WriteLine("    val: " + boundary[i, 1].ToString() + " time: " + boundary[i, 0].ToString());

            txtWriter.WriteLine("");

            txtWriter.WriteLine("anchor types:");
            // Anchor types are numbered 1 to layerCount with identical settings, which matches the
            // numanchors: 20 header only while layerCount stays 20.
            for (int i = 0; i < layerCount; i++)
                txtWriter.WriteLine("  anchor" + (i + 1).ToString() + " = type: 1 fa: 0 sp: 1 cap: 100");

            txtWriter.WriteLine("");

            txtWriter.WriteLine("tension crack properties:");
            txtWriter.WriteLine("  type: filled");

            txtWriter.WriteLine("");

            // The vertices, cells and anchors sections are written as headers with no entries, so
            // the file carries no geometry.
            txtWriter.WriteLine("vertices:");
            txtWriter.WriteLine("");

            txtWriter.WriteLine("cells:");
            txtWriter.WriteLine("");
            txtWriter.WriteLine("anchors:");
            txtWriter.WriteLine("");

            txtWriter.WriteLine("back analysis of support:");
            txtWriter.WriteLine("  compute: no");
            txtWriter.WriteLine("  fs: 2");
            txtWriter.WriteLine("  load elevation: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("water table:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("transient water tables:");
            // Entries are numbered from 0 and there are steps-1 of them, one fewer than the stages.
            for (int i = 0; i < steps - 1; i++)
                txtWriter.WriteLine("  stage: " + i.ToString() + " valid: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("drawdown line:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("piezos:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("tension crack:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("pore pressures:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("slope:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("exterior:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("forces:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("noncircular analysis:");
            txtWriter.WriteLine("  slices: 25");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("circular analysis:");
            txtWriter.WriteLine("  slices: 25");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("search focus:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("slope limits:");
            // All four slope limit coordinates are written as the same fixed literal.
            txtWriter.WriteLine("  x1: 1.79769313486232e+308 y1: 1.79769313486232e+308 x2: 1.79769313486232e+308 y2: 1.79769313486232e+308");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("grids:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("centers:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("surfaces:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("grid search:");
            txtWriter.WriteLine("  rinc: 10");
            txtWriter.WriteLine("  composite: 0");
            txtWriter.WriteLine("  reverse_curvature: 1");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("block search:");
            txtWriter.WriteLine("  samples: 5000");
            txtWriter.WriteLine("  leftstart: 135");
            txtWriter.WriteLine("  leftend: 135");
            txtWriter.WriteLine("  rightstart: 45");
            txtWriter.WriteLine("  rightend: 45");
            txtWriter.WriteLine("  random: 1");
            txtWriter.WriteLine("  convex: 0");
            txtWriter.WriteLine("  optimize: 0");
            txtWriter.WriteLine("  multiple_groups: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("path search:");
            txtWriter.WriteLine("  samples: 5000");
            txtWriter.WriteLine("  random: 1");
            txtWriter.WriteLine("  convex: 0");
            txtWriter.WriteLine("  optimize: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("threepoint search:");
            txtWriter.WriteLine("  composite: 0");
            txtWriter.WriteLine("  reverse_curvature: 1");
            txtWriter.WriteLine("  samples: 5000");
            txtWriter.WriteLine("  random: 1");
            txtWriter.WriteLine("  weightlower: 1");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("maxcoverage search:");
            txtWriter.WriteLine("  divisionsalong: 10");
            txtWriter.WriteLine("  circlesperdiv: 10");
            txtWriter.WriteLine("  iterations: 10");
            txtWriter.WriteLine("  percentkept: 50");
            txtWriter.WriteLine("  composite: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("simulatedannealing search:");
            txtWriter.WriteLine("  nvertices: 8");
            txtWriter.WriteLine("  ngen: 1000");
            txtWriter.WriteLine("  nepsilon: 5");
            txtWriter.WriteLine("  ftol: 0.0001");
            txtWriter.WriteLine("  c: 8");
            txtWriter.WriteLine("  convex: 1");
            txtWriter.WriteLine("  optimize: 1");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("autoslope search:");
            txtWriter.WriteLine("  divisionsalong: 10");
            txtWriter.WriteLine("  circlesperdiv: 10");
            txtWriter.WriteLine("  iterations: 10");
            txtWriter.WriteLine("  percentkept: 50");
            txtWriter.WriteLine("  numvertices: 12");
            txtWriter.WriteLine("  optimize: 1");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("cuckoo search:");
            txtWriter.WriteLine("  nvertices: 8");
            txtWriter.WriteLine("  nsurf: 1000");
            txtWriter.WriteLine("  horizontal: 0");
            txtWriter.WriteLine("  optimize: 1");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("optimize surfaces:");
            txtWriter.WriteLine("  min_delta_fos: 1e-009");
            txtWriter.WriteLine("  step_reduction_factor: 0.5");
            txtWriter.WriteLine("  max_iterations: 4000");
            txtWriter.WriteLine("  convex_surfaces_only: 0");
            txtWriter.WriteLine("  which_surface: 0");
            txtWriter.WriteLine("  less_than_fs: 1.5");
            txtWriter.WriteLine("  snap_distance: 0.01");
            txtWriter.WriteLine("  snap_distance_auto: 1");
            txtWriter.WriteLine("  do_snap: 1");
            txtWriter.WriteLine("  use_checks: 0");
            txtWriter.WriteLine("  max_concave_angle: 5");
            txtWriter.WriteLine("  use_max_concave_angle: 0");
            txtWriter.WriteLine("  total_concave_angle: 5");
            txtWriter.WriteLine("  use_total_concave_angle: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("gwmesh setup:");
            // The gwmesh sections carry fixed literal rows whose values do not depend on any input
            // read above.
            txtWriter.WriteLine("1500 0");
            txtWriter.WriteLine("0 0 0.1");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("gwmesh auto refine mesh:");
            txtWriter.WriteLine("1");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("disc regions:");
            txtWriter.WriteLine("  0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("new density regions:");
            txtWriter.WriteLine("  0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("fea analysis:");
            txtWriter.WriteLine(" maxiter: 500 tolerance: 1e-006 history: 1 fea_timesteps: 0 fea_maxitertransient: 500 fea_tolerancetransient: 1e-006 fea_scaletol: 1 fea_scaletoltran: 1");
            txtWriter.WriteLine(" suction: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("discharge sections start:");
            txtWriter.WriteLine("  num discharge sections: 0");
            txtWriter.WriteLine("discharge sections end:");
            txtWriter.WriteLine("");


            txtWriter.WriteLine("");
            txtWriter.WriteLine("material random vars:");
            txtWriter.WriteLine("  num: 0");
            txtWriter.WriteLine("");

            txtWriter.WriteLine("materials mc correlation:");
            // One line per material, again bound to layerCount.
            for (int i = 0; i < layerCount; i++)
                txtWriter.WriteLine("  " + (i + 1).ToString() + ",  0,  -0.5");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("support random vars:");
            txtWriter.WriteLine("  num: 0");


            txtWriter.WriteLine("");
            txtWriter.WriteLine("seismic random var:");
            txtWriter.WriteLine("    2, 0, 0, 0, is_on: 0");
            txtWriter.WriteLine("    2, 0, 0, 0, is_on: 0");
            txtWriter.WriteLine("    0, 0.5");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("water table stats:");
            txtWriter.WriteLine("    2, 0.5, 0");
            txtWriter.WriteLine("    determ wt usage: Mean");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("drawdown line stats:");
            txtWriter.WriteLine("    2, 0.5, 0");
            txtWriter.WriteLine("    determ rd usage: Mean");


            txtWriter.WriteLine("");
            txtWriter.WriteLine("stats params tension crack:");
            txtWriter.WriteLine("  2, 0.5, 0");
            txtWriter.WriteLine("  2, 0, 0, 0, is_on: 0");
            txtWriter.WriteLine("    determ tc usage: Mean");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("stats params piezos:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("interface:");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("material gen. hoek-brown:");
            // One line per material with identical fixed parameters, numbered from 1 like the soil
            // lines.
            for (int i = 0; i < layerCount; i++)
                txtWriter.WriteLine("  num: " + (i + 1).ToString() + "  gsi: 50  mi: 10  disturbance: 0  use_as_random: 0");

            txtWriter.WriteLine("");
            txtWriter.WriteLine("material properties:");
            // These material and support colour lines are literal text, not a loop, so changing
            // layerCount does not change how many are written.
            txtWriter.WriteLine("  Material 1    red: 255  green: 255  blue: 193 hatch: 2147483647");
            txtWriter.WriteLine("  Material 2    red: 188  green: 222  blue: 187 hatch: 2147483647");
            txtWriter.WriteLine("  Material 3    red: 255  green: 206  blue: 157 hatch: 2147483647");
            txtWriter.WriteLine("  Material 4    red: 255  green: 200  blue: 55 hatch: 2147483647");
            txtWriter.WriteLine("  Material 5    red: 255  green: 200  blue: 200 hatch: 2147483647");
            txtWriter.WriteLine("  Material 6    red: 150  green: 255  blue: 200 hatch: 2147483647");
            txtWriter.WriteLine("  Material 7    red: 255  green: 50  blue: 150 hatch: 2147483647");
            txtWriter.WriteLine("  Material 8    red: 50  green: 200  blue: 200 hatch: 2147483647");
            txtWriter.WriteLine("  Material 9    red: 255  green: 200  blue: 255 hatch: 2147483647");
            txtWriter.WriteLine("  Material 10    red: 255  green: 255  blue: 155 hatch: 2147483647");
            txtWriter.WriteLine("  Material 11    red: 215  green: 118  blue: 104 hatch: 2147483647");
            txtWriter.WriteLine("  Material 12    red: 190  green: 192  blue: 211 hatch: 2147483647");
            txtWriter.WriteLine("  Material 13    red: 192  green: 192  blue: 192 hatch: 2147483647");
            txtWriter.WriteLine("  Material 14    red: 176  green: 204  blue: 190 hatch: 2147483647");
            txtWriter.WriteLine("  Material 15    red: 212  green: 255  blue: 255 hatch: 2147483647");
            txtWriter.WriteLine("  Material 16    red: 183  green: 219  blue: 219 hatch: 2147483647");
            txtWriter.WriteLine("  Material 17    red: 197  green: 197  blue: 137 hatch: 2147483647");
            txtWriter.WriteLine("  Material 18    red: 255  green: 132  blue: 90 hatch: 2147483647");
            txtWriter.WriteLine("  Material 19    red: 153  green: 211  blue: 133 hatch: 2147483647");
            txtWriter.WriteLine("  Material 20    red: 203  green: 150  blue: 20 hatch: 2147483647");
            txtWriter.WriteLine("  Support 1    red: 0  green: 0  blue: 255");
            txtWriter.WriteLine("  Support 2    red: 0  green: 128  blue: 0");
            txtWriter.WriteLine("  Support 3    red: 128  green: 128  blue: 128");
            txtWriter.WriteLine("  Support 4    red: 255  green: 0  blue: 255");
            txtWriter.WriteLine("  Support 5    red: 255  green: 0  blue: 0");
            txtWriter.WriteLine("  Support 6    red: 0  green: 255  blue: 0");
            txtWriter.WriteLine("  Support 7    red: 56  green: 144  blue: 144");
            txtWriter.WriteLine("  Support 8    red: 255  green: 255  blue: 0");
            txtWriter.WriteLine("  Support 9    red: 255  green: 192  blue: 200");
            txtWriter.WriteLine("  Support 10    red: 0  green: 255  blue: 255");
            txtWriter.WriteLine("  Support 11    red: 0  green: 0  blue: 0");
            txtWriter.WriteLine("  Support 12    red: 128  green: 128  blue: 192");
            txtWriter.WriteLine("  Support 13    red: 128  green: 128  blue: 0");
            txtWriter.WriteLine("  Support 14    red: 128  green: 0  blue: 0");
            txtWriter.WriteLine("  Support 15    red: 152  green: 248  blue: 152");
            txtWriter.WriteLine("  Support 16    red: 0  green: 0  blue: 128");
            txtWriter.WriteLine("  Support 17    red: 200  green: 200  blue: 200");
            txtWriter.WriteLine("  Support 18    red: 128  green: 0  blue: 128");
            txtWriter.WriteLine("  Support 19    red: 0  green: 128  blue: 128");
            txtWriter.WriteLine("  Support 20    red: 255  green: 128  blue: 0");

            txtWriter.WriteLine("");
            // Only '#' header lines follow, with no geometry rows after them, in line with the
            // empty vertices and cells sections.
            txtWriter.WriteLine("geometry info:");
            txtWriter.WriteLine("#0:External boundary  1:Excavation  2:Joint  3:Material  4:Stage");
            txtWriter.WriteLine("#  Material Type    End Flag        Vertex (x,y)        Disc (x,y)       A.B.I    Visible");
            txtWriter.WriteLine("# ----------------------------------------------------------------------------------------------");

            txtWriter.WriteLine("");
            // Closing the writer flushes buffered text and closes the underlying FileStream; the
            // following stream.Close has no further effect.
            txtWriter.Close();
            stream.Close();

        }
    }
}
