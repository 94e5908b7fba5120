namespace xCore.Formulario
{
    partial class ufConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ufConfig));
            this.btn_Cancelar = new System.Windows.Forms.Button();
            this.btn_Guardar = new System.Windows.Forms.Button();
            this.tabCore = new System.Windows.Forms.TabPage();
            this.propertyGrid_Core = new System.Windows.Forms.PropertyGrid();
            this.tab_ConfigPages = new System.Windows.Forms.TabControl();
            this.tabBackup = new System.Windows.Forms.TabPage();
            this.btn_BrowseRutaPrincipalRestaurar = new System.Windows.Forms.Button();
            this.txt_RutaPrincipalRestaurar = new System.Windows.Forms.TextBox();
            this.chk_RestaurarSistemaPrincipal = new System.Windows.Forms.CheckBox();
            this.btn_RestaurarBackup = new System.Windows.Forms.Button();
            this.btn_BrowseRutaPrincipalGenerar = new System.Windows.Forms.Button();
            this.txt_RutaPrincipalGenerar = new System.Windows.Forms.TextBox();
            this.btn_GenerarBackup = new System.Windows.Forms.Button();
            this.chk_BackupSistemaPrincipal = new System.Windows.Forms.CheckBox();
            this.tabModulo = new System.Windows.Forms.TabPage();
            this.propertyGrid_Modulo = new System.Windows.Forms.PropertyGrid();
            this.tabCore.SuspendLayout();
            this.tab_ConfigPages.SuspendLayout();
            this.tabBackup.SuspendLayout();
            this.tabModulo.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_Cancelar
            // 
            this.btn_Cancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Cancelar.Location = new System.Drawing.Point(579, 473);
            this.btn_Cancelar.Name = "btn_Cancelar";
            this.btn_Cancelar.Size = new System.Drawing.Size(75, 23);
            this.btn_Cancelar.TabIndex = 1;
            this.btn_Cancelar.Text = "Cancelar";
            this.btn_Cancelar.UseVisualStyleBackColor = true;
            this.btn_Cancelar.Click += new System.EventHandler(this.btn_Cancelar_Click);
            // 
            // btn_Guardar
            // 
            this.btn_Guardar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Guardar.Location = new System.Drawing.Point(1, 473);
            this.btn_Guardar.Name = "btn_Guardar";
            this.btn_Guardar.Size = new System.Drawing.Size(75, 23);
            this.btn_Guardar.TabIndex = 3;
            this.btn_Guardar.Text = "Guardar";
            this.btn_Guardar.UseVisualStyleBackColor = true;
            this.btn_Guardar.Click += new System.EventHandler(this.btn_Guardar_Click);
            // 
            // tabCore
            // 
            this.tabCore.Controls.Add(this.propertyGrid_Core);
            this.tabCore.Location = new System.Drawing.Point(4, 22);
            this.tabCore.Name = "tabCore";
            this.tabCore.Padding = new System.Windows.Forms.Padding(3);
            this.tabCore.Size = new System.Drawing.Size(645, 438);
            this.tabCore.TabIndex = 0;
            this.tabCore.Text = "Configuracion General";
            this.tabCore.UseVisualStyleBackColor = true;
            // 
            // propertyGrid_Core
            // 
            this.propertyGrid_Core.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid_Core.Location = new System.Drawing.Point(3, 3);
            this.propertyGrid_Core.Name = "propertyGrid_Core";
            this.propertyGrid_Core.Size = new System.Drawing.Size(639, 432);
            this.propertyGrid_Core.TabIndex = 0;
            // 
            // tab_ConfigPages
            // 
            this.tab_ConfigPages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tab_ConfigPages.Controls.Add(this.tabCore);
            this.tab_ConfigPages.Controls.Add(this.tabModulo);
            this.tab_ConfigPages.Controls.Add(this.tabBackup);
            this.tab_ConfigPages.Location = new System.Drawing.Point(1, 3);
            this.tab_ConfigPages.Name = "tab_ConfigPages";
            this.tab_ConfigPages.SelectedIndex = 0;
            this.tab_ConfigPages.Size = new System.Drawing.Size(653, 464);
            this.tab_ConfigPages.TabIndex = 2;
            // 
            // tabBackup
            // 
            this.tabBackup.Controls.Add(this.btn_BrowseRutaPrincipalRestaurar);
            this.tabBackup.Controls.Add(this.txt_RutaPrincipalRestaurar);
            this.tabBackup.Controls.Add(this.chk_RestaurarSistemaPrincipal);
            this.tabBackup.Controls.Add(this.btn_RestaurarBackup);
            this.tabBackup.Controls.Add(this.btn_BrowseRutaPrincipalGenerar);
            this.tabBackup.Controls.Add(this.txt_RutaPrincipalGenerar);
            this.tabBackup.Controls.Add(this.btn_GenerarBackup);
            this.tabBackup.Controls.Add(this.chk_BackupSistemaPrincipal);
            this.tabBackup.Location = new System.Drawing.Point(4, 22);
            this.tabBackup.Name = "tabBackup";
            this.tabBackup.Size = new System.Drawing.Size(645, 438);
            this.tabBackup.TabIndex = 1;
            this.tabBackup.Text = "Copia de Seguridad";
            this.tabBackup.UseVisualStyleBackColor = true;
            // 
            // btn_BrowseRutaPrincipalRestaurar
            // 
            this.btn_BrowseRutaPrincipalRestaurar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_BrowseRutaPrincipalRestaurar.Location = new System.Drawing.Point(550, 182);
            this.btn_BrowseRutaPrincipalRestaurar.Name = "btn_BrowseRutaPrincipalRestaurar";
            this.btn_BrowseRutaPrincipalRestaurar.Size = new System.Drawing.Size(75, 23);
            this.btn_BrowseRutaPrincipalRestaurar.TabIndex = 14;
            this.btn_BrowseRutaPrincipalRestaurar.Text = "Browse";
            this.btn_BrowseRutaPrincipalRestaurar.UseVisualStyleBackColor = true;
            this.btn_BrowseRutaPrincipalRestaurar.Click += new System.EventHandler(this.btn_BrowseRutaPrincipalRestaurar_Click);
            // 
            // txt_RutaPrincipalRestaurar
            // 
            this.txt_RutaPrincipalRestaurar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_RutaPrincipalRestaurar.Location = new System.Drawing.Point(184, 184);
            this.txt_RutaPrincipalRestaurar.Name = "txt_RutaPrincipalRestaurar";
            this.txt_RutaPrincipalRestaurar.Size = new System.Drawing.Size(286, 20);
            this.txt_RutaPrincipalRestaurar.TabIndex = 13;
            // 
            // chk_RestaurarSistemaPrincipal
            // 
            this.chk_RestaurarSistemaPrincipal.AutoSize = true;
            this.chk_RestaurarSistemaPrincipal.Location = new System.Drawing.Point(16, 187);
            this.chk_RestaurarSistemaPrincipal.Name = "chk_RestaurarSistemaPrincipal";
            this.chk_RestaurarSistemaPrincipal.Size = new System.Drawing.Size(152, 17);
            this.chk_RestaurarSistemaPrincipal.TabIndex = 12;
            this.chk_RestaurarSistemaPrincipal.Text = "Backup uSistema Principal";
            this.chk_RestaurarSistemaPrincipal.UseVisualStyleBackColor = true;
            // 
            // btn_RestaurarBackup
            // 
            this.btn_RestaurarBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_RestaurarBackup.BackColor = System.Drawing.Color.Salmon;
            this.btn_RestaurarBackup.Location = new System.Drawing.Point(450, 220);
            this.btn_RestaurarBackup.Name = "btn_RestaurarBackup";
            this.btn_RestaurarBackup.Size = new System.Drawing.Size(175, 23);
            this.btn_RestaurarBackup.TabIndex = 11;
            this.btn_RestaurarBackup.Text = "Restaurar Copia de Seguridad";
            this.btn_RestaurarBackup.UseVisualStyleBackColor = false;
            this.btn_RestaurarBackup.Click += new System.EventHandler(this.btn_RestaurarBackup_Click);
            // 
            // btn_BrowseRutaPrincipalGenerar
            // 
            this.btn_BrowseRutaPrincipalGenerar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_BrowseRutaPrincipalGenerar.Location = new System.Drawing.Point(550, 14);
            this.btn_BrowseRutaPrincipalGenerar.Name = "btn_BrowseRutaPrincipalGenerar";
            this.btn_BrowseRutaPrincipalGenerar.Size = new System.Drawing.Size(75, 23);
            this.btn_BrowseRutaPrincipalGenerar.TabIndex = 10;
            this.btn_BrowseRutaPrincipalGenerar.Text = "Browse";
            this.btn_BrowseRutaPrincipalGenerar.UseVisualStyleBackColor = true;
            this.btn_BrowseRutaPrincipalGenerar.Click += new System.EventHandler(this.btn_BrowseRutaPrincipalGenerar_Click);
            // 
            // txt_RutaPrincipalGenerar
            // 
            this.txt_RutaPrincipalGenerar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_RutaPrincipalGenerar.Location = new System.Drawing.Point(184, 15);
            this.txt_RutaPrincipalGenerar.Name = "txt_RutaPrincipalGenerar";
            this.txt_RutaPrincipalGenerar.Size = new System.Drawing.Size(286, 20);
            this.txt_RutaPrincipalGenerar.TabIndex = 9;
            // 
            // btn_GenerarBackup
            // 
            this.btn_GenerarBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_GenerarBackup.BackColor = System.Drawing.Color.LightGreen;
            this.btn_GenerarBackup.Location = new System.Drawing.Point(450, 43);
            this.btn_GenerarBackup.Name = "btn_GenerarBackup";
            this.btn_GenerarBackup.Size = new System.Drawing.Size(175, 23);
            this.btn_GenerarBackup.TabIndex = 8;
            this.btn_GenerarBackup.Text = "Generar Copia de Seguridad";
            this.btn_GenerarBackup.UseVisualStyleBackColor = false;
            this.btn_GenerarBackup.Click += new System.EventHandler(this.btn_GenerarBackup_Click);
            // 
            // chk_BackupSistemaPrincipal
            // 
            this.chk_BackupSistemaPrincipal.AutoSize = true;
            this.chk_BackupSistemaPrincipal.Location = new System.Drawing.Point(16, 18);
            this.chk_BackupSistemaPrincipal.Name = "chk_BackupSistemaPrincipal";
            this.chk_BackupSistemaPrincipal.Size = new System.Drawing.Size(152, 17);
            this.chk_BackupSistemaPrincipal.TabIndex = 6;
            this.chk_BackupSistemaPrincipal.Text = "Backup uSistema Principal";
            this.chk_BackupSistemaPrincipal.UseVisualStyleBackColor = true;
            // 
            // tabModulo
            // 
            this.tabModulo.Controls.Add(this.propertyGrid_Modulo);
            this.tabModulo.Location = new System.Drawing.Point(4, 22);
            this.tabModulo.Name = "tabModulo";
            this.tabModulo.Padding = new System.Windows.Forms.Padding(3);
            this.tabModulo.Size = new System.Drawing.Size(645, 438);
            this.tabModulo.TabIndex = 2;
            this.tabModulo.Text = "Configuracion Modulo";
            this.tabModulo.UseVisualStyleBackColor = true;
            // 
            // propertyGrid_Modulo
            // 
            this.propertyGrid_Modulo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid_Modulo.Location = new System.Drawing.Point(3, 3);
            this.propertyGrid_Modulo.Name = "propertyGrid_Modulo";
            this.propertyGrid_Modulo.Size = new System.Drawing.Size(639, 432);
            this.propertyGrid_Modulo.TabIndex = 0;
            // 
            // ufConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(657, 499);
            this.Controls.Add(this.btn_Guardar);
            this.Controls.Add(this.tab_ConfigPages);
            this.Controls.Add(this.btn_Cancelar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(665, 505);
            this.Name = "ufConfig";
            this.Text = "Configuracion";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.F_Config_FormClosing);
            this.Load += new System.EventHandler(this.F_Config_Load);
            this.tabCore.ResumeLayout(false);
            this.tab_ConfigPages.ResumeLayout(false);
            this.tabBackup.ResumeLayout(false);
            this.tabBackup.PerformLayout();
            this.tabModulo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabPage tabCore;
        public System.Windows.Forms.Button btn_Cancelar;
        public System.Windows.Forms.Button btn_Guardar;
        public System.Windows.Forms.TabControl tab_ConfigPages;
        public System.Windows.Forms.PropertyGrid propertyGrid_Core;
        private System.Windows.Forms.TabPage tabBackup;
        private System.Windows.Forms.Button btn_BrowseRutaPrincipalGenerar;
        private System.Windows.Forms.TextBox txt_RutaPrincipalGenerar;
        private System.Windows.Forms.Button btn_GenerarBackup;
        private System.Windows.Forms.CheckBox chk_BackupSistemaPrincipal;
        private System.Windows.Forms.Button btn_RestaurarBackup;
        private System.Windows.Forms.Button btn_BrowseRutaPrincipalRestaurar;
        private System.Windows.Forms.TextBox txt_RutaPrincipalRestaurar;
        private System.Windows.Forms.CheckBox chk_RestaurarSistemaPrincipal;
        private System.Windows.Forms.TabPage tabModulo;
        private System.Windows.Forms.PropertyGrid propertyGrid_Modulo;
    }
}
