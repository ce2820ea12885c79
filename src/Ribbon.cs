/*
 * Builds AutoCAD ribbon tabs for the dam stability commands and wires each button to run an
 * AutoCAD command string. The AddRibbon command calls four builders in turn. Each builder fetches
 * the shared ribbon through RibbonControl and makes one tab with RibbonTab. It fills the tab with
 * panels from RibbonPanel, each holding one button from RibbonButton, and adds the finished tab to
 * the ribbon last. Every button uses AdskCommandHandler, whose Execute reads the clicked button's
 * CommandParameter and sends it to the active drawing, so a click acts like typing that command.
 */
using Core = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using System;
using System.Windows.Input;

namespace DamStability.Loads
{
    class Ribbon
    {
        /// <summary>
        /// Registered as the AutoCAD command AddRibbon; nothing checks for tabs already present, so
        /// each run appends four new tab objects.
        /// </summary>
        [CommandMethod("AddRibbon")]
        public void AddRibbon()
        {
            AddRibbon_seep();//添加并调用渗流计算
            AddRibbon_sckh();//添加并调用深层抗滑
            AddRibbon_wdyl();//添加并调用稳定应力
            AddRibbon_dzgxl();//添加并调用地震惯性
        }
        //深层渗流计算按钮
        public void AddRibbon_seep()
        {
            // The tab is completed first and attached to this ribbon object only as the last step
            // of the method.
            RibbonControl ribbon = RibbonControl(); //界面对象
            //添加选项卡
            RibbonTab tab = RibbonTab("堤防渗流", "1");
            //第一个选项卡下的第一个面版，面版加到选项卡中
            RibbonPanel panel1 = RibbonPanel("添加防渗墙");
            // The second argument is the text sent to the command line on click; the trailing
            // newline acts as Enter, so 123WALL plus newline runs the command 123WALL immediately.
            RibbonButton bt1 = RibbonButton("WALL", "123WALL\n");
            panel1.Source.Items.Add(bt1);
            tab.Panels.Add(panel1);
            //第一个选项卡下的第二个面版，面版加到选项卡中
            RibbonPanel panel2 = RibbonPanel("渗流计算");
            RibbonButton bt2 = RibbonButton("SEEP", "123SEEP\n");
            panel2.Source.Items.Add(bt2);
            tab.Panels.Add(panel2);
            //把选项卡加到界面
            ribbon.Tabs.Add(tab);
        }
        //添加深层抗滑选项卡、面板和按钮
        public void AddRibbon_sckh()
        {
            RibbonControl ribbon = RibbonControl(); //界面对象
            //添加选项卡
            RibbonTab tab = RibbonTab("深层抗滑", "1");
            //第一个选项卡下的第一个面版，面版加到选项卡中
            RibbonPanel panel1 = RibbonPanel("SCKH标签");
            RibbonButton bt1 = RibbonButton("BQSCKH", "BQSCKH\n");
            panel1.Source.Items.Add(bt1);
            tab.Panels.Add(panel1);
            //第二个面板中的按钮
            RibbonPanel panel2 = RibbonPanel("点选面域");
            // Label and command are independent: DXMY is only the shown text, while QQ plus Enter
            // is what runs, and the same pairing is reused in AddRibbon_wdyl.
            RibbonButton bt2 = RibbonButton("DXMY", "QQ\n");
            panel2.Source.Items.Add(bt2);
            tab.Panels.Add(panel2);
            //第三个面板中的按钮
            RibbonPanel panel3 = RibbonPanel("上游水位");
            RibbonButton bt3 = RibbonButton("SYSW", "SYSW\n");
            panel3.Source.Items.Add(bt3);
            tab.Panels.Add(panel3);
            //第四个面板中的按钮
            RibbonPanel panel4 = RibbonPanel("下游水位");
            RibbonButton bt4 = RibbonButton("XYSW", "XYSW\n");
            panel4.Source.Items.Add(bt4);
            tab.Panels.Add(panel4);
            //第五个面板中的按钮
            RibbonPanel panel5 = RibbonPanel("滑动面");
            RibbonButton bt5 = RibbonButton("HDM", "HDM\n");
            panel5.Source.Items.Add(bt5);
            tab.Panels.Add(panel5);
            //第六个面板中的按钮
            RibbonPanel panel6 = RibbonPanel("扬压力");
            RibbonButton bt6 = RibbonButton("YYL", "YYL\n");
            panel6.Source.Items.Add(bt6);
            tab.Panels.Add(panel6);
            //第七个面板中的按钮
            RibbonPanel panel7 = RibbonPanel("深层抗滑");
            RibbonButton bt7 = RibbonButton("SCKH", "SCKH\n");
            panel7.Source.Items.Add(bt7);
            tab.Panels.Add(panel7);
            //把选项卡加到界面
            ribbon.Tabs.Add(tab);

        }

        //添加稳定应力选项卡、面板和按钮
        public void AddRibbon_wdyl()
        {
            RibbonControl ribbon = RibbonControl(); //界面对象
            //添加选项卡
            RibbonTab tab = RibbonTab("稳定应力", "1");
            //第一个选项卡下的第一个面版，面版加到选项卡中
            RibbonPanel panel1 = RibbonPanel("WDYL标签");
            RibbonButton bt1 = RibbonButton("BQWDYL", "BQWDYL\n");
            panel1.Source.Items.Add(bt1);
            tab.Panels.Add(panel1);
            //第二个面板中的按钮
            RibbonPanel panel2 = RibbonPanel("点选面域");
            RibbonButton bt2 = RibbonButton("DXMY", "QQ\n");
            panel2.Source.Items.Add(bt2);
            tab.Panels.Add(panel2);
            //第三个面板中的按钮
            RibbonPanel panel3 = RibbonPanel("建基面");
            // Label JJM sends the command JM; only CommandParameter decides what runs, never the
            // button text.
            RibbonButton bt3 = RibbonButton("JJM", "JM\n");
            panel3.Source.Items.Add(bt3);
            tab.Panels.Add(panel3);
            //第四个面板中的按钮
            RibbonPanel panel4 = RibbonPanel("稳定应力");
            RibbonButton bt4 = RibbonButton("WDYL", "WW\n");
            panel4.Source.Items.Add(bt4);
            tab.Panels.Add(panel4);
            //把选项卡加到界面
            ribbon.Tabs.Add(tab);

        }

        //添加地震惯性力选项卡、面板和按钮
        public void AddRibbon_dzgxl()
        {
            RibbonControl ribbon = RibbonControl(); //界面对象
            //添加选项卡
            RibbonTab tab = RibbonTab("地震惯性力", "1");
            //第一个选项卡下的第一个面版，面版加到选项卡中
            RibbonPanel panel1 = RibbonPanel("拾取轮廓");
            RibbonButton bt1 = RibbonButton("SQLK", "TDZ\n");
            panel1.Source.Items.Add(bt1);
            tab.Panels.Add(panel1);
            //第二个面板中的按钮
            RibbonPanel panel2 = RibbonPanel("水平分块");
            RibbonButton bt2 = RibbonButton("SPFK", "FK\n");
            panel2.Source.Items.Add(bt2);
            tab.Panels.Add(panel2);
            //第三个面板中的按钮
            RibbonPanel panel3 = RibbonPanel("地震惯性力");
            RibbonButton bt3 = RibbonButton("DZGXL", "DZ\n");
            panel3.Source.Items.Add(bt3);
            tab.Panels.Add(panel3);
            //把选项卡加到界面
            ribbon.Tabs.Add(tab);

        }

        //功能区界面对象-RibbonControl
        public static RibbonControl RibbonControl()
        {
            // When the ribbon does not exist yet, this subscribes ComponentManager_ItemInitialized
            // and still returns the current value, which is null in that case.
            if (ComponentManager.Ribbon == null) ComponentManager.ItemInitialized += ComponentManager_ItemInitialized;
            return ComponentManager.Ribbon;
        }
        //功能区选项卡
        public static RibbonTab RibbonTab(string Name, string id)//面板名 ID
        {
            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Title = Name;//设置名称
            // All four builders pass the same id, 1, so the title is what tells the tabs apart.
            ribbonTab.Id = id;
            ribbonTab.IsActive = true;
            return ribbonTab;
        }
        //功能区选项卡的面板
        public static RibbonPanel RibbonPanel(string Title)
        {
            // Panel content lives in the RibbonPanelSource: the title is set on the source, and
            // callers add buttons to panel.Source.Items rather than to the panel.
            RibbonPanelSource source = new RibbonPanelSource(); //面版
            source.Title = Title;

            RibbonPanel ribbonPanel = new RibbonPanel();
            ribbonPanel.Source = source;
            return ribbonPanel;
        }

        //功能区选项卡的面板的按钮
        public static RibbonButton RibbonButton(string btName, string cmdName)
        {
            RibbonButton rb = new RibbonButton();
            rb.Text = btName; //按钮名称
            // Execute later reads this command string back from the same button when it is
            // clicked.
            rb.CommandParameter = cmdName;
            rb.ShowText = true;
            ////绑定命令
            rb.CommandHandler = new AdskCommandHandler();
            return rb;

        }
        public class AdskCommandHandler : ICommand
        {
            public bool CanExecute(object parameter)
            {
                // Buttons are always enabled.
                return true;
            }

            public event EventHandler CanExecuteChanged;


            public void Execute(object parameter)
            {
                //点击按钮时执行的代码

                RibbonButton item = parameter as RibbonButton;
                // The clicked item arrives as the parameter; for a RibbonButton its
                // CommandParameter is cast to string and sent to the active document with
                // activation and echo on, so clicking SEEP sends 123SEEP plus newline and AutoCAD
                // runs 123SEEP as if typed.
                if (item != null)
                    Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(item.CommandParameter as string, true, false, true);

                // A RibbonTextBox parameter shows its text in a message box instead; buttons built
                // by this class fail this cast and skip the branch.
                RibbonTextBox textBox = parameter as RibbonTextBox;
                if (textBox != null)
                    System.Windows.MessageBox.Show(textBox.TextValue);
            }
        }
        private static void ComponentManager_ItemInitialized(object sender, RibbonItemEventArgs e)
        {
            // The handler removes itself once the ribbon exists, so it stays subscribed only until
            // the first item initialization after the ribbon appears; it builds no tabs itself.
            if (ComponentManager.Ribbon != null) ComponentManager.ItemInitialized -= ComponentManager_ItemInitialized;
        }
    }
}
