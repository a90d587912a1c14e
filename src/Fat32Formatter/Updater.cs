using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows;
using Newtonsoft.Json;
using System.Reflection;

namespace Fat32Formatter
{
    public class VersionInfo
    {
        public string LatestVersion { get; set; }
        public string DownloadUrl { get; set; }
    }

    public class Updater
    {
        /// <summary>
        /// Goes through SiteUrls.GetCandidates, so the mirror is tried when the primary host fails.
        /// </summary>
        private readonly string UpdateInfoUrl = "https://updates-primary.example/versions/latest.json";

        /// <summary>
        /// Baixa o .exe da versão mais recente
        /// </summary>
        public async Task<string> DownloadUpdateAsync(string downloadUrl)
        {
            // Fixed name in the temp folder. Each download overwrites the previous file.
            string tempPath = Path.Combine(Path.GetTempPath(), "FAT32Formatter_update.exe");
            Exception? lastError = null;

            // Candidates are tried in order and the first success returns. A null or blank URL
            // yields no candidates, so this returns null without a message.
            foreach (var candidateUrl in global::Elevation.SiteUrls.GetCandidates(downloadUrl))
            {
                try
                {
                    using var client = new HttpClient();
                    // ResponseHeadersRead streams the body to disk instead of buffering it all in
                    // memory.
                    var response = await client.GetAsync(candidateUrl, HttpCompletionOption.ResponseHeadersRead);
                    response.EnsureSuccessStatusCode();

                    // Opened only after a success status. A copy that fails midway leaves a
                    // partial file, which the next candidate overwrites.
                    using var fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None);
                    await response.Content.CopyToAsync(fs);
                    return tempPath;
                }
                catch (Exception ex)
                {
                    lastError = ex;
                }
            }

            if (lastError != null)
            {
                MessageBox.Show("Erro ao baixar atualização: " + lastError.Message, "Atualização",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Null tells the caller not to restart.
            return null;
        }

        /// <summary>
        /// Chama o arquivo de versão do servidor e retorna informações da versão.
        /// </summary>
        public async Task<VersionInfo?> GetLatestVersionInfoAsync()
        {
            // A failed request, bad JSON or a blank LatestVersion moves on to the next candidate.
            // Null means no candidate answered usably.
            foreach (var candidateUrl in global::Elevation.SiteUrls.GetCandidates(UpdateInfoUrl))
            {
                try
                {
                    using var http = new HttpClient();
                    var json = await http.GetStringAsync(candidateUrl);
                    var info = JsonConvert.DeserializeObject<VersionInfo>(json);
                    if (info != null && !string.IsNullOrWhiteSpace(info.LatestVersion))
                    {
                        return info;
                    }
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Executa o atualizador e encerra o programa atual
        /// </summary>
        public void RestartApplication(string updaterPath)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = updaterPath,
                    UseShellExecute = true
                });

                // Shutdown only happens after Process.Start returns. If the launch throws, the app
                // keeps running.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao reiniciar aplicação: " + ex.Message, "Atualização",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Obtém a versão atualmente instalada do app.
        /// </summary>
        public string GetCurrentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version?.ToString();
        }

        /// <summary>
        /// Verifica se uma nova versão está disponível.
        /// Aqui comparamos localmente buscando metadados do próprio .exe.
        /// </summary>
        public bool IsUpdateAvailable(string latestVersion)
        {
            try
            {
                // A versão do próprio assembly: Location fica vazio na publicação em arquivo único,
                // e ProductVersion pode trazer um sufixo "+metadata" que Version não aceita.
                var vCurrent = new Version(GetCurrentVersion());
                var vNew = new Version(latestVersion);

                return vNew > vCurrent;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Erro ao comparar versões: {ex.Message}",
                          "Atualização",
                          MessageBoxButton.OK,
                          MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// Método principal: verifica atualização, baixa o .exe, e reinicia.
        /// </summary>
        public async void checkForUpdates()
        {
            try
            {
                var versionInfo = await GetLatestVersionInfoAsync();
                // DownloadUrl is not checked here. A blank value yields no candidates and no
                // download.
                if (versionInfo != null && IsUpdateAvailable(versionInfo.LatestVersion))
                {
                    // baixa o .exe da versão mais recente:
                    var tempFile = await DownloadUpdateAsync(versionInfo.DownloadUrl);
                    // chama reinício com esse path temporário:
                    if (tempFile != null)
                        RestartApplication(tempFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao verificar atualização: " + ex.Message, "Atualização",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }
}
