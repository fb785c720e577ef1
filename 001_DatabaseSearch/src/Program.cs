/*
 * Starts the application by running the search form on a single-threaded apartment thread.
 */
namespace DatabaseSearch {
  using System;
  using System.Windows.Forms;

  static class Program {
    [STAThread]
    static void Main() {
      Application.Run(new SearchForm());
    }
  }
}
