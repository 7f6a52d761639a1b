/*
 * Declares the application class and its PAT_Model enum, whose values Packet.setModelProtocol
 * switches on to choose the packet id and the checksum addend.
 */
using NorneMex.CST;
using NorneMex.Formating;
using NorneMex.Interfaces;
using NorneMex.UI;
using NLog;
using System.Windows;

namespace NorneMex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public enum PAT_Model
        {
            H_0 = 0x0000,
            E_1 = 0x0001,
            T_2 = 0x0002,
            P_3 = 0x0003,
            W_4 = 0x0004,
            C_F = 0x00FF
        }
    }
}
