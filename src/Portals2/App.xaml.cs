using System.Net.Http;
using System.Text.Json;
using System.Windows;
using AutoUpdaterDotNET;
using CommandLine;
using Microsoft.Toolkit.Uwp.Notifications;
using PortalsMVVM.Domain;
using PortalsMVVM.Model;
using Sentry;
using Application = System.Windows.Application;
using Error = CommandLine.Error;

namespace Portals2
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
