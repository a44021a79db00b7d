using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using System.IO.Ports;
using System.IO;

namespace GaldeTec
{
    public partial class Window1 : Window
    {
        private BackgroundWorker sendCmdWorker;
        private BackgroundWorker rcvDataWorker;
        private Multimedia.Timer mmTimer;
        private PolylineGraph[] graphCollection;
        private System.Action drawAction;

        public Window1()
        {
            InitializeComponent();

            // create a timer with a resolution of 1ms and a period of 16ms.  Attach the timer Tick method to a callback
            // that updates the polylineGraph contents.
            mmTimer = new Multimedia.Timer();

            // instantiate a backgroundworker object to handle TCP commands.
            // this keeps the main thread running smoothly
            sendCmdWorker = new BackgroundWorker();

            // instantiate a backgroundworker to handle read I/O
            rcvDataWorker = new BackgroundWorker();

            // create an array of polylineGraph objects to keep track of the graph data
            graphCollection = new PolylineGraph[56];

            // The delegate is created once and reused on every tick, instead of allocating a new
            // Action each frame.
            drawAction = new System.Action(updateGraphs);

            // The 16 ms period matches the PointsPerFrame values set per sample rate. For example,
            // 1000 Hz times 0.016 s gives 16 points per frame.
            mmTimer.Period = 16;
            mmTimer.Resolution = 1;
            mmTimer.Mode = Multimedia.TimerMode.Periodic;

            // backgroundworkers allow the app to terminate the thread whenever it wants.
            sendCmdWorker.WorkerSupportsCancellation = true;
            rcvDataWorker.WorkerSupportsCancellation = true;

            // set up callback functions for the backgroundworker and timer object
            sendCmdWorker.DoWork += new DoWorkEventHandler(sendCmdWorker_DoWork);
            rcvDataWorker.DoWork += new DoWorkEventHandler(rcvDataWorker_DoWork);
            mmTimer.Tick += new EventHandler(mmTimer_Tick);

            // set up lost mouse capture callbacks for the graph manipulation sliders.  Changing graph height
            // or interframe width requires that we redraw the graphs from scratch
            xAxisSlider.LostMouseCapture += new MouseEventHandler(xAxisSlider_LostMouseCapture);
            yAxisSlider.LostMouseCapture += new MouseEventHandler(yAxisSlider_LostMouseCapture);
            offsetSlider.LostMouseCapture += new MouseEventHandler(offsetSlider_LostMouseCapture);
            lineThicknessSlider.LostMouseCapture += new MouseEventHandler(lineThicknessSlider_LostMouseCapture);
        }

        // apply the new line thickness when the line thickness slider is updated.
        void lineThicknessSlider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            foreach (PolylineGraph graph in graphCollection)
            {
                graph.LineThickness = lineThicknessSlider.Value;
            }
        }

        // recompute polyline y coordinates when the graph dc offset slider is updated.
        void offsetSlider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            foreach (PolylineGraph graph in graphCollection)
            {
                graph.DcOffset = (int)offsetSlider.Value;
                graph.GraphCanvas.Children.Clear();
                graph.xVal = 0;
            }
        }

        // recompute polyline y coordinates when the graph height slider is updated.
        void yAxisSlider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            foreach (PolylineGraph graph in graphCollection)
            {
                // The slider snaps to integer values 0 to 4, which are used as an index into
                // HeightValues.
                graph.GraphCanvas.Height = graph.HeightValues[(int)yAxisSlider.Value];
                graph.graphCanvas.Children.Clear();
                graph.xVal = 0;
            }
        }

        // resize the graph width and point count when the x axis slider is updated.
        void xAxisSlider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // This only changes the width and point limit. Existing lines are not cleared, unlike
            // the height and offset sliders.
            foreach (PolylineGraph graph in graphCollection)
            {
                graph.GraphCanvas.Width = graph.WidthValues[(int)xAxisSlider.Value];
                graph.MaxPoints = graph.WidthValues[(int)xAxisSlider.Value];
            }
        }

        // event to redraw the polylineGraph controls on the window's thread.
        private void mmTimer_Tick(object sender, EventArgs e)
        {
            MainWindow.Dispatcher.BeginInvoke(drawAction);
        }

        /// <summary>
        /// Runs on a worker thread. The socket in args.Argument is used only in TCP mode, and is
        /// closed in both modes when the reader ends.
        /// </summary>
        private void rcvDataWorker_DoWork(object sender, DoWorkEventArgs args)
        {
            // if the radioButton1 is checked, this is data from shimmer and we wan to get it from the remote
            // socket
            Nullable<bool> isRealData = true;
            // WPF controls can only be read on their own thread, so the radio button state is
            // fetched through its Dispatcher.
            radioButton1.Dispatcher.Invoke(new Action(() => 
            {
                isRealData = radioButton1.IsChecked;
            }));

            // otherwise, its fake data in a file which can be opened locally.
            if (isRealData == true)
            {
                receiveFromTCP((Socket)args.Argument);
            }
            else
            {
                receiveFromFile();
            }
            ((Socket)args.Argument).Close();
        }

        // sends a command packet over the socket and returns the number of bytes sent
        private int transmitCommand(Socket serverSocket, string command)
        {
            uint result = 0;
            // A leading "0x" is dropped so that "0x5A" and "5A" parse to the same value.
            if (command.Contains("0x"))
            {
                command = command.Substring(2);
            }
            try
            {
                // HexNumber parsing accepts only hex digits. An empty or non-hex command ends up
                // in the catch below.
                result = uint.Parse(command, System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception e)
            {
                e.ToString();
                MessageBox.Show("Invalid Command");
                return -1;
            }

            // Index 1 is the only variable byte. The start and end markers stay fixed for every
            // command.
            Byte[] commandPacket = new Byte[3];
            
            commandPacket[0] = 0x7E;
            commandPacket[1] = (Byte)(result & 0xFF);
            commandPacket[2] = 0x7F;
            return serverSocket.Send(commandPacket);
        }

        // sends the command unless the previous command is still being processed
        private void sendCmdButton_Click(object sender, RoutedEventArgs e)
        {
            if (!sendCmdWorker.IsBusy)
            {
                sendCmdWorker.RunWorkerAsync();
            }
            else
            {
                MessageBox.Show("Error: Previous connection still active.");
            }
        }

        // sends the specified command to the specified end-point
        private void sendCmdWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string ipAddress = "", port = "", command = "";
            Nullable<bool> isShimmerDataButtonChecked = false;

            this.Dispatcher.Invoke(new Action(() =>
            {
                ipAddress = ipAddrTextBox.Text;
                port = portTextBox.Text;
                command = cmdTextBox.Text;
                isShimmerDataButtonChecked = radioButton1.IsChecked;
            }));

            // IPAddress.Parse and Convert.ToInt32 throw on malformed text. The endpoint is built
            // even in file mode, where it is never connected.
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Parse(ipAddress), Convert.ToInt32(port));
            Socket serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // A connection is made only in sensor mode. In file mode the start and stop commands
            // still drive the worker and timer, but nothing is sent.
            if (isShimmerDataButtonChecked == true)
            {
                try
                {
                    serverSocket.Connect(endpoint);
                }
                catch (SocketException se)
                {
                    se.ToString();
                    MessageBox.Show("Unable to connect to server. Please ensure the IP address is valid and the port is open on the server.");
                    serverSocket.Close();
                    return;
                }

                // transmit the command to be sent
                int bytesTransmitted = transmitCommand(serverSocket, command);
                if (bytesTransmitted < 0)
                {
                    MessageBox.Show("Error sending command to remote server.");
                    serverSocket.Close();
                    return;
                }
            }

            // if the command is 'start streaming,' run the rcvDataWorker thread
            if (command.Equals("5A", StringComparison.CurrentCultureIgnoreCase) || command.Equals("0x5A", StringComparison.CurrentCultureIgnoreCase))
            {
                // If reception is already running, a second start is sent to the device but does
                // not reset the graphs or start another reader.
                if (!rcvDataWorker.IsBusy)
                {
                    // reset sampling history
                    foreach (PolylineGraph graph in graphCollection)
                    {
                        // The queues are cleared before the worker restarts, so stale samples from
                        // a previous run are not drawn.
                        graph.DataQueue.Clear();
                        // Canvas children and point collections belong to the UI thread, so they
                        // are cleared there. The clearing is synchronous, which finishes it before
                        // reception starts.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            graph.GraphCanvas.Children.Clear();
                            graph.pointCollection.Clear();
                        }));
                        graph.xVal = 0;
                    }

                    // The worker is started before the timer, so the first frames find the queues
                    // already being filled. The worker closes the socket when it ends.
                    rcvDataWorker.RunWorkerAsync(serverSocket);
                    mmTimer.Start();
                    return;
                }
            }

            // if the command is 'stop streaming' then make sure that the rcvDataWorker and timer is stopped 
            if (command.Equals("56", StringComparison.CurrentCultureIgnoreCase) || command.Equals("0x56", StringComparison.CurrentCultureIgnoreCase))
            {
                // Stopping only requests cancellation. The worker exits at its next check, and the
                // timer is stopped at once.
                if (rcvDataWorker.IsBusy)
                {
                    rcvDataWorker.CancelAsync();
                }
                mmTimer.Stop();
            }


            // Commands of the form "E<digit>" pick a sample rate from a fixed table. For example,
            // "E3" gives 100 Hz. Anything else after the E changes nothing.
            if (command.StartsWith("E", StringComparison.CurrentCultureIgnoreCase))
            {
                // signal that we want to adjust the sample rate
                int rateIndex;
                if (command.Length < 2 || !int.TryParse(command.Substring(1, 1), out rateIndex))
                {
                    rateIndex = -1;
                }
                switch (rateIndex)
                {
                    // In every case PointsPerFrame is about SampleRate times the 16 ms frame,
                    // truncated and at least 1. For example, 1000 Hz gives 16, 250 Hz gives 4 and
                    // 100 Hz gives 1.6, which becomes 1. MaxPoints is always three times the rate,
                    // a 3-second window, so 1000 Hz gives 3000.
                    case 0:
                        // first, set the sample rate to 1000 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 1000;
                            graph.PointsPerFrame = 16;
                            graph.MaxPoints = 3000;
                            // The canvas width is a UI property, so it is set on the dispatcher
                            // thread. MaxPoints is assigned first because the closure reads it.
                            this.Dispatcher.Invoke(new Action(() =>
                                {
                                    graph.GraphCanvas.Width = graph.MaxPoints;
                                }));
                        }
                        break;
                    case 1:
                        // first, set the sample rate to 500 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 500;
                            graph.PointsPerFrame = 8;
                            graph.MaxPoints = 1500;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    case 2:
                        // first, set the sample rate to 250 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 250;
                            graph.PointsPerFrame = 4;
                            graph.MaxPoints = 750;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    case 3:
                        // first, set the sample rate to 100 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 100;
                            graph.PointsPerFrame = 1;
                            graph.MaxPoints = 300;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    case 4:
                        // first, set the sample rate to 50 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 50;
                            graph.PointsPerFrame = 1;
                            graph.MaxPoints = 150;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    case 5:
                        // first, set the sample rate to 25 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 25;
                            graph.PointsPerFrame = 1;
                            graph.MaxPoints = 75;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    case 6:
                        // first, set the sample rate to 10 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 10;
                            graph.PointsPerFrame = 1;
                            graph.MaxPoints = 30;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    case 7:
                        // first, set the sample rate to 5 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 5;
                            graph.PointsPerFrame = 1;
                            graph.MaxPoints = 15;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    case 8:
                        // first, set the sample rate to 1 Hz
                        foreach (PolylineGraph graph in graphCollection)
                        {
                            graph.SampleRate = 1;
                            graph.PointsPerFrame = 1;
                            graph.MaxPoints = 3;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                graph.GraphCanvas.Width = graph.MaxPoints;
                            }));
                        }
                        break;
                    default:
                        break;
                }
            }
            serverSocket.Close();
        }

        // reads each line in the file inputData.txt for fake data and inputs it into the polyline queues
        // it throttles its rate so that no queue holds more than about 720 samples
        private void receiveFromFile()
        {
            StreamReader inputFile = null;
            string inputData = "";
            string[] tokens = new string[2];

            try
            {
                inputFile = new StreamReader("inputData.txt");
            }
            catch
            {
                MessageBox.Show("Error opening input data file inputData.txt");
                return;
            }

            while (!rcvDataWorker.CancellationPending)
            {
                while (!inputFile.EndOfStream)
                {
                    try
                    {
                        inputData = inputFile.ReadLine();
                        tokens = inputData.Split(',');
                    }
                    catch
                    {
                        MessageBox.Show("Error parsing file");
                    }
                    for (int i = 0; i < tokens.Length; i++)
                    {
                        // Tokens longer than 4 characters keep characters 1 to 4, so the first
                        // character is skipped. For example, " ABCD" becomes "ABCD".
                        if (tokens[i].Length > 4)
                        {
                            tokens[i] = tokens[i].Substring(1, 4);
                        }
                        // This throttles the replay. The reader waits while a queue holds more
                        // than 720 entries, so file data is paced by the draw timer instead of
                        // being read all at once.
                        while ((graphCollection[i].DataQueue.Count > 720) && (!rcvDataWorker.CancellationPending))
                        {
                            Thread.Sleep(1);
                        }
                        // This is a hard cap of 10000 queued entries per graph. Samples beyond it
                        // are dropped.
                        if (graphCollection[i].DataQueue.Count < 10000)
                        {
                            graphCollection[i].DataQueue.Enqueue(tokens[i]);
                        }
                    }                    
                }
                // The reader's buffer must be discarded before seeking. Otherwise EndOfStream and
                // ReadLine would keep returning the buffered data from the old position.
                inputFile.DiscardBufferedData();
                inputFile.BaseStream.Seek(0, SeekOrigin.Begin);
            }
            inputFile.Close();
        }

        // reads packets from the socket and distributes the data to the appropriate polylineGraph control
        private void receiveFromTCP(Socket serverSocket)
        {
            int size = 0;
            int bytesReceived = 0;
            Byte channel = 0;

            Byte[] data = new Byte[6];
            Byte[] packetRest = new Byte[6];

            string convertedPacket = "";
            string payload = "";

            while (true)
            {
                size = 0;
                bytesReceived = 0;
                Array.Clear(data, 0, 6);
                Array.Clear(packetRest, 0, 6);

                // receive one packet from the server - exactly 6 bytes.
                // the first two characters hold the channel number, the last four the value

                while (size < 6)
                {
                    if (rcvDataWorker.CancellationPending)
                    {
                        return;
                    }
                    // wait at most 100 ms for data, so that a stop is seen while the server is silent
                    if (!serverSocket.Poll(100000, SelectMode.SelectRead))
                    {
                        continue;
                    }
                    bytesReceived = serverSocket.Receive(data, size, 6 - size, SocketFlags.None);
                    // zero bytes: the server has closed the connection
                    if (bytesReceived == 0)
                    {
                        return;
                    }
                    size += bytesReceived;
                    if (size < 6 && serverSocket.Poll(100000, SelectMode.SelectRead))
                    {
                        bytesReceived = serverSocket.Receive(packetRest, 6 - size, SocketFlags.None);
                        Array.Copy(packetRest, 0, data, size, bytesReceived);
                        size += bytesReceived;
                    }
                }

                convertedPacket = Encoding.ASCII.GetString(data, 0, size);

                try
                {
                    // Byte.Parse reads the two ASCII digits as decimal, so "12" means channel 12,
                    // not 0x12.
                    channel = Byte.Parse(convertedPacket.Substring(0, 2));
                }
                catch
                {
                    MessageBox.Show("couldnt parse " + convertedPacket.Substring(0, 2));
                    continue;
                }
                payload = convertedPacket.Substring(2, 4);

                // ignore packets addressed to a channel that has no graph
                if (channel >= graphCollection.Length)
                {
                    continue;
                }

                // we clear history from ALL buffer queues if any queue starts to get too long
                // this occurs when we are not using the timer (graph frame updating event) because the data is not trully streaming.
                if (graphCollection[channel].DataQueue.Count > 1000)
                {
                    foreach (PolylineGraph graph in graphCollection)
                    {
                        graph.DataQueue.Clear();
                    }
                }
                graphCollection[channel].DataQueue.Enqueue(payload);

            }
        }

        private void updateGraphs()
        {
            foreach (PolylineGraph graph in graphCollection)
            {
                graph.drawFrame();
            }
        }

        // helper function to set up labels for checkbox and tab items.  label titles can all be
        // changed through editing the 'labelNames.txt' file
        private void readLabelFile()
        {
            StreamReader labelFile;

            try
            {
                labelFile = new StreamReader("labelNames.txt");
            }
            catch (Exception e)
            {
                e.ToString();
                MessageBox.Show("Error opening control label file");
                return;
            }
            string readBuffer;
            string[] tokens;
            while (!labelFile.EndOfStream)
            {
                try
                {
                    readBuffer = labelFile.ReadLine();
                    tokens = readBuffer.Split('=');
                }
                catch(Exception e)
                {
                    e.ToString() ;
                    MessageBox.Show("Error parsing control label file");
                    labelFile.Close();
                    return;
                }

                if (tokens.Length > 2)
                {
                    MessageBox.Show("Error parsing control label file");
                    labelFile.Close();
                    return;
                }
                switch (tokens[0])
                {
                    case "ipAddress":
                        ipAddrTextBox.Text = tokens[1];
                        break;
                    case "port":
                        portTextBox.Text = tokens[1];
                        break;
                    case "graphCheckbox1":
                        graphCheckbox1.Content = tokens[1];
                        break;
                    case "graphCheckbox2":
                        graphCheckbox2.Content = tokens[1];
                        break;
                    case "graphCheckbox3":
                        graphCheckbox3.Content = tokens[1];
                        break;
                    case "graphCheckbox4":
                        graphCheckbox4.Content = tokens[1];
                        break;
                    case "graphCheckbox5":
                        graphCheckbox5.Content = tokens[1];
                        break;
                    case "graphCheckbox6":
                        graphCheckbox6.Content = tokens[1];
                        break;
                    case "graphCheckbox7":
                        graphCheckbox7.Content = tokens[1];
                        break;
                    case "radioButton1":
                        radioButton1.Content = tokens[1];
                        break;
                    case "radioButton2":
                        radioButton2.Content = tokens[1];
                        break;
                    // tabItemN maps to the zero-based tab index N-1.
                    case "tabItem1":
                        TabItem tab1 = (TabItem)this.tabControl1.Items[0];
                        tab1.Header = tokens[1];
                        break;
                    case "tabItem2":
                        TabItem tab2 = (TabItem)this.tabControl1.Items[1];
                        tab2.Header = tokens[1];
                        break;
                    case "tabItem3":
                        TabItem tab3 = (TabItem)this.tabControl1.Items[2];
                        tab3.Header = tokens[1];
                        break;
                    case "tabItem4":
                        TabItem tab4 = (TabItem)this.tabControl1.Items[3];
                        tab4.Header = tokens[1];
                        break;
                    case "tabItem5":
                        TabItem tab5 = (TabItem)this.tabControl1.Items[4];
                        tab5.Header = tokens[1];
                        break;
                    case "tabItem6":
                        TabItem tab6 = (TabItem)this.tabControl1.Items[5];
                        tab6.Header = tokens[1];
                        break;
                    case "tabItem7":
                        TabItem tab7 = (TabItem)this.tabControl1.Items[6];
                        tab7.Header = tokens[1];
                        break;
                    case "tabItem8":
                        TabItem tab8 = (TabItem)this.tabControl1.Items[7];
                        tab8.Header = tokens[1];
                        break;
                    default:
                        MessageBox.Show("Unrecognized control name " + tokens[0] + " in label file.");
                        break;
                }
            }
            labelFile.Close();            
        }

        // if the user wants to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then indicate that the frame should be drawn
        private void graphCheckbox1_Checked(object sender, RoutedEventArgs e)
        {
            for (int i =0; i < graphCollection.Length; i++)
            {
                if (((i % 7)== 0))
                {
                    graphCollection[i].Visibility = Visibility.Visible;
                }
            }
        }

        // if the user doesn't want to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then make sure its graph controls don't get drawn
        private void graphCheckbox1_Unchecked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 0))
                {
                    graphCollection[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // if the user wants to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then indicate that the frame should be drawn
        private void graphCheckbox2_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 1))
                {
                    graphCollection[i].Visibility = Visibility.Visible;
                }
            }
        }

        // if the user doesn't want to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then make sure its graph controls don't get drawn
        private void graphCheckbox2_Unchecked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 1))
                {
                    graphCollection[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // if the user wants to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then indicate that the frame should be drawn
        private void graphCheckbox3_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 2))
                {
                    graphCollection[i].Visibility = Visibility.Visible;
                }
            }
        }

        // if the user doesn't want to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then make sure its graph controls don't get drawn
        private void graphCheckbox3_Unchecked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 2))
                {
                    graphCollection[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // if the user wants to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then indicate that the frame should be drawn
        private void graphCheckbox4_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 3))
                {
                    graphCollection[i].Visibility = Visibility.Visible;
                }
            }
        }

        // if the user doesn't want to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then make sure its graph controls don't get drawn
        private void graphCheckbox4_Unchecked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 3))
                {
                    graphCollection[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // if the user wants to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then indicate that the frame should be drawn
        private void graphCheckbox5_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 4))
                {
                    graphCollection[i].Visibility = Visibility.Visible;
                }
            }
        }

        // if the user doesn't want to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then make sure its graph controls don't get drawn
        private void graphCheckbox5_Unchecked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 4))
                {
                    graphCollection[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // if the user wants to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then indicate that the frame should be drawn
        private void graphCheckbox6_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 5))
                {
                    graphCollection[i].Visibility = Visibility.Visible;
                }
            }
        }

        // if the user doesn't want to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then make sure its graph controls don't get drawn
        private void graphCheckbox6_Unchecked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 5))
                {
                    graphCollection[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // if the user wants to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then indicate that the frame should be drawn
        private void graphCheckbox7_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 6))
                {
                    graphCollection[i].Visibility = Visibility.Visible;
                }
            }
        }

        // if the user doesn't want to see all plotted data (which is plotted on every 7th polylineGraph control object that draws)
        // then make sure its graph controls don't get drawn
        private void graphCheckbox7_Unchecked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < graphCollection.Length; i++)
            {
                if (((i % 7) == 6))
                {
                    graphCollection[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // determines all polylineGraph object handles (in tabbed order) once the window has loaded
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            int i = 0;
            foreach (TabItem tab in this.tabControl1.Items)
            {
                Grid graphGrid = (Grid)tab.Content;
                // A tab whose children include a non-Control element throws at the cast, and the
                // rest of that tab is skipped.
                try
                {
                    foreach (Control graph in graphGrid.Children)
                    {
                        if (graph.GetType() == typeof(PolylineGraph))
                        {
                            graphCollection[i] = (PolylineGraph)graph;
                            i++;
                        }
                    }
                }
                catch { }
            }
            // Setting IsChecked raises the Checked handlers, which make every graph row visible at
            // startup.
            graphCheckbox1.IsChecked = true;
            graphCheckbox2.IsChecked = true;
            graphCheckbox3.IsChecked = true;
            graphCheckbox4.IsChecked = true;
            graphCheckbox5.IsChecked = true;
            graphCheckbox6.IsChecked = true;
            graphCheckbox7.IsChecked = true;
            radioButton1.IsChecked = true;

            // Labels are read last, so the file's values override the defaults set in the markup.
            readLabelFile();
        }

        private void polylineGraph1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        // send the 'stream on' command 
        private void startButton_Click(object sender, RoutedEventArgs e)
        {
            cmdTextBox.Text = "5A";
            this.sendCmdButton_Click(sender, e);
        }

        // send the 'stream off' command
        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            cmdTextBox.Text = "56";
            this.sendCmdButton_Click(sender, e);
        }
    }
}
