using System;
using System.Windows.Forms;
using Xunit;
namespace EmuLaunch.Tests {
public class Smoke {
  [Fact] public void Opens() {
    var f = new MainForm();
    Console.WriteLine("startup " + Application.StartupPath + " title " + f.Text + " cwd " + Environment.CurrentDirectory);
    Assert.Equal("AlphaVM Launcher", f.Text);
  }
}}
