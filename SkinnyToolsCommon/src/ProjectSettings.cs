/*
 * Shows a settings dialog whose text boxes are data-bound to five string properties of a
 * caller-supplied object. The browse buttons write the chosen folder or file back to that object
 * through reflection. Compile reads three of those properties the same way and launches the build
 * executable with quoted arguments, returning its captured output and error text.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Skinny.ToolsCommon
{
	public class ProjectSettings : Form
	{
		private System.ComponentModel.IContainer components;
		private Label label1;
		private TextBox _source_path;
		private Button _source_path_browse;
		private Button _data_path_browse;
		private TextBox _data_path;
		private Label label2;
		private Button _exe_path_browse;
		private TextBox _exe_path;
		private Label label3;
		private TextBox _ip;
		private Label label4;
		private TextBox _port;
		private Label label5;
		/// <summary>
		/// Kept untyped, so every access goes through reflection by property name; if a property is
		/// missing, GetProperty returns null and the call on it throws NullReferenceException.
		/// </summary>
		private object _settings;
		
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this._source_path = new TextBox();
			this._source_path_browse = new Button();
			this._data_path_browse = new Button();
			this._data_path = new TextBox();
			this.label2 = new Label();
			this._exe_path_browse = new Button();
			this._exe_path = new TextBox();
			this.label3 = new Label();
			this._ip = new TextBox();
			this.label4 = new Label();
			this._port = new TextBox();
			this.label5 = new Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 12, 18 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 65, 13 );
			this.label1.TabIndex = 0;
			this.label1.Text = "Source path";
			// 
			// _source_path
			// 
			this._source_path.Location = new System.Drawing.Point( 83, 15 );
			this._source_path.Name = "_source_path";
			this._source_path.Size = new System.Drawing.Size( 249, 20 );
			this._source_path.TabIndex = 1;
			// 
			// _source_path_browse
			// 
			this._source_path_browse.Location = new System.Drawing.Point( 338, 13 );
			this._source_path_browse.Name = "_source_path_browse";
			this._source_path_browse.Size = new System.Drawing.Size( 75, 23 );
			this._source_path_browse.TabIndex = 2;
			this._source_path_browse.Text = "Browse...";
			this._source_path_browse.UseVisualStyleBackColor = true;
			this._source_path_browse.Click += new EventHandler( this._source_path_browse_Click );
			// 
			// _data_path_browse
			// 
			this._data_path_browse.Location = new System.Drawing.Point( 338, 40 );
			this._data_path_browse.Name = "_data_path_browse";
			this._data_path_browse.Size = new System.Drawing.Size( 75, 23 );
			this._data_path_browse.TabIndex = 5;
			this._data_path_browse.Text = "Browse...";
			this._data_path_browse.UseVisualStyleBackColor = true;
			this._data_path_browse.Click += new EventHandler( this._data_path_browse_Click );
			// 
			// _data_path
			// 
			this._data_path.Location = new System.Drawing.Point( 83, 42 );
			this._data_path.Name = "_data_path";
			this._data_path.Size = new System.Drawing.Size( 249, 20 );
			this._data_path.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 12, 45 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 54, 13 );
			this.label2.TabIndex = 3;
			this.label2.Text = "Data path";
			// 
			// _exe_path_browse
			// 
			this._exe_path_browse.Location = new System.Drawing.Point( 338, 66 );
			this._exe_path_browse.Name = "_exe_path_browse";
			this._exe_path_browse.Size = new System.Drawing.Size( 75, 23 );
			this._exe_path_browse.TabIndex = 8;
			this._exe_path_browse.Text = "Browse...";
			this._exe_path_browse.UseVisualStyleBackColor = true;
			this._exe_path_browse.Click += new EventHandler( this._exe_path_browse_Click );
			// 
			// _exe_path
			// 
			this._exe_path.Location = new System.Drawing.Point( 83, 68 );
			this._exe_path.Name = "_exe_path";
			this._exe_path.Size = new System.Drawing.Size( 249, 20 );
			this._exe_path.TabIndex = 7;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point( 12, 71 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 49, 13 );
			this.label3.TabIndex = 6;
			this.label3.Text = "Exe path";
			// 
			// _ip
			// 
			this._ip.Location = new System.Drawing.Point( 83, 113 );
			this._ip.Name = "_ip";
			this._ip.Size = new System.Drawing.Size( 249, 20 );
			this._ip.TabIndex = 10;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point( 12, 116 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 17, 13 );
			this.label4.TabIndex = 9;
			this.label4.Text = "IP";
			// 
			// _port
			// 
			this._port.Location = new System.Drawing.Point( 83, 139 );
			this._port.Name = "_port";
			this._port.Size = new System.Drawing.Size( 249, 20 );
			this._port.TabIndex = 12;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point( 12, 142 );
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size( 26, 13 );
			this.label5.TabIndex = 11;
			this.label5.Text = "Port";
			// 
			// ProjectSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 420, 171 );
			this.Controls.Add( this._port );
			this.Controls.Add( this.label5 );
			this.Controls.Add( this._ip );
			this.Controls.Add( this.label4 );
			this.Controls.Add( this._exe_path_browse );
			this.Controls.Add( this._exe_path );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this._data_path_browse );
			this.Controls.Add( this._data_path );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this._source_path_browse );
			this.Controls.Add( this._source_path );
			this.Controls.Add( this.label1 );
			this.Name = "ProjectSettings";
			this.Text = "Project Settings";
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		/// <summary>
		/// settings must expose string properties source_path, data_path, exe_path, ip and port;
		/// they are bound by name here and read through reflection.
		/// </summary>
		public ProjectSettings( object settings )
		{
			_settings = settings;
			// Must run before the bindings below, because it creates the text boxes they attach
			// to.
			InitializeComponent();
			_source_path.DataBindings.Add( "Text", settings, "source_path" );
			_data_path.DataBindings.Add( "Text", settings, "data_path" );
			_exe_path.DataBindings.Add( "Text", settings, "exe_path" );
			_ip.DataBindings.Add( "Text", settings, "ip" );
			_port.DataBindings.Add( "Text", settings, "port" );
		}
		
		/// <summary>
		/// Quotes one argument by the Windows command-line rules: backslashes before a quote are
		/// doubled and the quote is escaped. Trailing backslashes are doubled so they do not escape
		/// the closing quote. For example, a\"b becomes "a\\\"b".
		/// </summary>
		static string QuoteArgument( string arg )
		{
			StringBuilder	sb = new StringBuilder( "\"" );
			int		backslashes = 0;
			// A null argument falls through to the closing quote and yields an empty quoted pair,
			// so the tool still sees an empty argument in that position.
			if ( arg != null )
			{
				foreach ( char c in arg )
				{
					if ( c == '\\' )
					{
						// Backslashes are only counted here, because how many to emit depends on
						// whether a quote or the end of the string follows.
						backslashes++;
					}
					else if ( c == '"' )
					{
						sb.Append( '\\', backslashes * 2 + 1 );
						sb.Append( '"' );
						backslashes = 0;
					}
					else
					{
						// Backslashes not followed by a quote pass through unchanged, for example
						// c:\dir stays c:\dir inside the quotes.
						sb.Append( '\\', backslashes );
						sb.Append( c );
						backslashes = 0;
					}
				}
			}
			// A path such as c:\dir\ ends as "c:\dir\\", so the final backslash cannot escape the
			// closing quote.
			sb.Append( '\\', backslashes * 2 );
			sb.Append( '"' );
			return sb.ToString();
		}
		
		/// <summary>
		/// Runs the build executable and blocks until it exits. Returns true only when nothing was
		/// written to standard error.
		/// </summary>
		public bool Compile( out string output, out string error )
		{
			string	exe_path = _settings.GetType().GetProperty( "exe_path" ).GetValue( _settings, null ) as string;
			string	source_path = _settings.GetType().GetProperty( "source_path" ).GetValue( _settings, null ) as string;
			string	data_path = _settings.GetType().GetProperty( "data_path" ).GetValue( _settings, null ) as string;
			Process	proc = new Process();
			proc.StartInfo.FileName = exe_path;
			proc.StartInfo.Arguments = String.Format( "-data-dir {0} -compile -source-dir {1}", QuoteArgument( data_path ), QuoteArgument( source_path ) );
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.RedirectStandardError = true;
			// Output redirection requires UseShellExecute to be false; with it true, Start throws.
			proc.StartInfo.UseShellExecute = false;
			proc.Start();
			// Standard error is read on its own while standard output is read to the end, so a
			// tool that fills either pipe first does not block.
			Task<string>	error_read = proc.StandardError.ReadToEndAsync();
			output = proc.StandardOutput.ReadToEnd();
			error = error_read.Result;
			// Both streams are already drained by this point, so waiting cannot deadlock on a full
			// pipe.
			proc.WaitForExit();
			proc.Dispose();
			return error == "";
		}
		
		private void _source_path_browse_Click( object sender, EventArgs e )
		{
			FolderBrowserDialog	dlg = new FolderBrowserDialog();
			dlg.Description = "Locate the game source data folder";
			dlg.SelectedPath = _source_path.Text;
			// Cancelling the dialog leaves the setting untouched; the text box shows the new path
			// through its data binding.
			if ( dlg.ShowDialog() == DialogResult.OK )
				_settings.GetType().GetProperty( "source_path" ).SetValue( _settings, dlg.SelectedPath, null );
		}

		private void _data_path_browse_Click( object sender, EventArgs e )
		{
			FolderBrowserDialog	dlg = new FolderBrowserDialog();
			dlg.Description = "Locate the game runtime data folder";
			dlg.SelectedPath = _data_path.Text;
			if ( dlg.ShowDialog() == DialogResult.OK )
				_settings.GetType().GetProperty( "data_path" ).SetValue( _settings, dlg.SelectedPath, null );
		}

		private void _exe_path_browse_Click( object sender, EventArgs e )
		{
			OpenFileDialog	dlg = new OpenFileDialog();
			dlg.Title = "Choose the build executable";
			dlg.Filter = "Exe Files|*.exe";
			dlg.InitialDirectory = _exe_path.Text;
			if ( dlg.ShowDialog() == DialogResult.OK )
				_settings.GetType().GetProperty( "exe_path" ).SetValue( _settings, dlg.FileName, null );
		}
	}
}
