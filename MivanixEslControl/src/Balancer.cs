using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Linq;


namespace Mivanix.EslControl
	{
	/// <summary>
	/// Spreads labels across base stations by scanning each label's LQI on every station, then
	/// solving a bipartite max-flow from source through labels and stations to sink with a
	/// per-station capacity.
	/// </summary>
	class Balancer
	{
		const Int32 BALANCING_TIMEOUT = 1 * 60 * 1000; // 1 minute
		const Int32 LQI_FIND_TIMEOUT = 2 * 60 * 1000;  // 2 minutes
		const Int32 MIN_ALLOWED_LQI_THRESHOLD = 10;


		/// <summary>
		/// Constructor for Balancer class
		/// </summary>
		/// <param name="eslList">ESL labels that are going to be reassigned.</param>
		/// <param name="baseStationList">Base stations that are going to be used to reassign ESLS.</param>
		public Balancer(List<EslLabel> eslList, List<EslBaseStation> baseStationList)
			{
			EslLabels = eslList;
			BaseStations = baseStationList;
			BaseStationIdTable = new Dictionary<ulong, int>();
			InitialBaseStation = new Dictionary<ulong, int>();
			EslIdTable = new Dictionary<ulong, int>();
			EslTotalTimesMoved = new Dictionary<ulong, int>();
			EslPollHasBeenReceived = new Dictionary<ulong, bool>();
			EslIsMatched = new Dictionary<ulong, bool>();
			LQIValueTable = new List<List<int>>();
			RandomNumberGenerator = new Random();
			}

		/// <summary>
		/// Shuffles the given list.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		private void Shuffle<T>(List<T> list)
			{
			int n = list.Count;
			while (n > 1)
				{
				n--;
				int k = RandomNumberGenerator.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
				}
			}

		/// <summary>
		/// Returns prepared DinicMaxFlow instance using setup parameters.
		/// </summary>
		/// <param name="consideredEslLabels"> Esl labels to be considered when solving max-flow problem.</param>
		/// <param name="currentAllowedLQIValue">Threshold Link Quality Indicator value.</param>
		/// <param name="allowedConnections">Allowed ESL connections per base station.</param>
		/// <returns></returns>
		private DinicMaxFlow SetupDinicMaxFlowSolver(List<EslLabel> consideredEslLabels, int currentAllowedLQIValue, int allowedConnections)
			{
			// Last node is sink and first node is source of the network and also index of the last layer is eslLabels.Count + 1
			DinicMaxFlow dinicMaximumFlowSolver = new DinicMaxFlow(consideredEslLabels.Count + BaseStations.Count + 2);

			for (int i = 0; i < consideredEslLabels.Count; i++)
				{
				// Adding edges between source node and esl labels
				dinicMaximumFlowSolver.AddEdge(0, i + 1, 1);

				// Randomize same cost connections between nodes of esl labels and base station layers.
				List<int> shuffledBaseStationIndexes = new List<int>();
				for (int p = 0; p < BaseStations.Count; p++)
					{
					shuffledBaseStationIndexes.Add(p);
					}
				// The same LQI ties are ordered randomly per label, so the solver does not always
				// fill the lowest-indexed station first.
				Shuffle(shuffledBaseStationIndexes);
				// Adding edges between esl labels and base stations regarding calculated LQI values
				for (int j = 0; j < shuffledBaseStationIndexes.Count; j++)
					{
					int eslIndexInTable = EslIdTable[consideredEslLabels[i].MAC.Int64];
					// Strictly greater than the border, so a border of 0 still excludes unmeasured
					// (-1) and zero-LQI cells.
					if (LQIValueTable[eslIndexInTable][shuffledBaseStationIndexes[j]] > currentAllowedLQIValue)
						{
						// Esl labels in consideredEslLabels array ranges from 1 to consideredEslLabels.Count
						// Base stations in BaseStations array ranges from consideredEslLabels.Count + 1 to consideredEslLabels.Count + BaseStations.Count
						dinicMaximumFlowSolver.AddEdge(i + 1, consideredEslLabels.Count + shuffledBaseStationIndexes[j] + 1, 1);
						}
					}
				}
			for (int i = 0; i < BaseStations.Count; i++)
				{
				// Adding edges between base stations and sink node.
				dinicMaximumFlowSolver.AddEdge(consideredEslLabels.Count + i + 1, consideredEslLabels.Count + BaseStations.Count + 1, allowedConnections);
				}
			return dinicMaximumFlowSolver;
			}

		/// <summary>
		/// Applies binary search in range 0 to 250 to find optimal LQI level which does not create -1 matching.
		/// </summary>
		/// <param name="consideredEslLabels">Esl labels to be considered when solving max-flow problem.</param>
		/// <param name="allowedConnections">Allowed ESL connections per base station.</param>
		/// <returns></returns>
		private int BinarySearchOptimalLQIForMatching(List<EslLabel> consideredEslLabels, int allowedConnections)
			{
			int left = 0;
			// We are using integer values to expose LQI values. (Qt is the LQI value here for capturing optimal limit of LQI value in matching)
			// If right side is changed then DinicMaxFlowSolver must be initialized to match.
			int right = 250;
			int lastMatchedLQINumber = -1;

			// This binary search should be ran at least 8 times regarding given initial borders.
			while (left <= right)
				{
				// With bounds 0 and 250 the loop probes at most about 8 midpoints, for example
				// 125, 62 or 188, and so on.
				int potentialLQIBorder = (left + right) / 2;
				int matchedApprovedEslConnectionCount = SetupDinicMaxFlowSolver(consideredEslLabels, potentialLQIBorder, allowedConnections).Start();

				// A border counts as feasible only if every considered label is matched;
				// feasibility only shrinks as the border rises, which makes the binary search
				// valid.
				if (matchedApprovedEslConnectionCount == consideredEslLabels.Count)
					{
					// Matching is available. Set lastMatchedLqiBorder variable and
					// try greater LQI border.
					lastMatchedLQINumber = potentialLQIBorder;
					left = potentialLQIBorder + 1;
					}
				else
					{
					// Matching is not available. Try lower LQI border.
					right = potentialLQIBorder - 1;
					}
				}
			// -1 means no border, not even 0, lets every label be placed.
			return lastMatchedLQINumber;
			}

		/// <summary>
		/// Gets the base station from candidates array which has best LQI value for esl indexed with eslId.
		/// </summary>
		/// <param name="eslId">ESL id.</param>
		/// <returns></returns>
		private EslBaseStation GetBestLQICandidateForEsl(int eslId)
			{
			// Selects the base station with greatest LQI value for esl indexed with eslId.
			int eslBaseStationIndex = 0;
			// Starting below every measured LQI means any value of 0 or more wins; if all cells
			// are -1 the first station is returned.
			int maxLQIValue = -1;
			for (int i = 0; i < BaseStations.Count; i++)
				{
				if (LQIValueTable[eslId][i] > maxLQIValue)
					{
					maxLQIValue = LQIValueTable[eslId][i];
					eslBaseStationIndex = i;
					}
				}
			return BaseStations[eslBaseStationIndex];
			}

		/// <summary>
		/// Moves esl labels to reassigned base stations which provides best LQI values while preserving maximum match.
		/// </summary>
		/// <param name="consideredEslLabels">Esl labels to be considered.</param>
		/// <param name="matchings">Preferred matchings.</param>
		private void MoveEslsAccordingToMatching(List<EslLabel> consideredEslLabels, List<List<int>> matchings)
			{
			Dictionary<int, int> eslAssignCounts = new Dictionary<int, int>();
			for (int i = 0; i < BaseStations.Count; i++)
				{
				eslAssignCounts.Add(i, 0); // (BaseStations index, eslCount)
				}
			foreach (List<int> matching in matchings)
				{
				// First index will always be 0, so it doesn't matter.
				EslBaseStation newBaseStation = BaseStations[matching[2] - consideredEslLabels.Count - 1];
				EslLabel esl = consideredEslLabels[matching[1] - 1];
				EslIsMatched[esl.MAC.Int64] = true;
				int eslId = EslIdTable[esl.MAC.Int64];
				int newBaseStationId = BaseStationIdTable[newBaseStation.MAC.Int64];

				// If LQI value is lower than threshold, change base station.
				if (LQIValueTable[eslId][newBaseStationId] < MIN_ALLOWED_LQI_THRESHOLD)
					{
					newBaseStation = GetBestLQICandidateForEsl(eslId);
					}
				// If matched base station is different than initial and valid, make necessary modifications.
				if (esl.BaseStation.MAC != newBaseStation.MAC && newBaseStation.PanId != null)
					{
					// EslLabel connects to base station that is expressed with chosen matched base station.
					esl.Associate((byte)newBaseStation.Channel, (ushort)newBaseStation.PanId, (ushort)newBaseStation.LanId);
					// To use certain number of units for each base station, keep track of formed matchings.
					// matching[2] holding certain index of base station signifying that certain esl label is moved to that base station.
					eslAssignCounts[matching[2] - consideredEslLabels.Count - 1] += 1;
					}
				// Otherwise the esl label stays on its initial base station, so increase related eslAssignCount by one.
				else
					{
					eslAssignCounts[BaseStationIdTable[esl.BaseStation.MAC.Int64]]++;
					}
				}
			}

		// Used for reassigning.
		/// <summary>
		/// Applies max flow algorithm to find max match for reassigning.
		/// </summary>
		private void FindBalancedMatching(Int32 minAllowedLQIThreshold)
			{
			Int32 numberOfTrials = 0;

			// Filter esl array to only have esl's with LQI value higher than minAllowedLqiThreshold.
			List<EslLabel> consideredEslLabels = new List<EslLabel>();
			for (Int32 i = 0; i < EslLabels.Count; i++)
				{
				// Labels already placed by an earlier round are skipped.
				if (EslIsMatched[EslLabels[i].MAC.Int64])
					continue;    // Esl is already matched.

				// Gets the maximum LQI value for esl.
				Int32 eslMaxLQI = 0;
				for (Int32 j = 0; j < BaseStations.Count; j++)
					{
					// Row index i equals the label's id because EslIdTable maps each MAC to its
					// position in EslLabels.
					eslMaxLQI = Math.Max(eslMaxLQI, LQIValueTable[i][j]);
					}
				if (eslMaxLQI >= minAllowedLQIThreshold)
					{
					consideredEslLabels.Add(EslLabels[i]);  // Esl could be connected with at least 1 base station with LQI value greater than minAllowedLqiThreshold.
					}
				}
			// If hasn't been any esl label with LQI value greater than minAllowedLqiThreshold, method to balance is done.
			if (consideredEslLabels.Count == 0)
				{
				return;
				}
			// Each base station would have at least approvedConnectionCount many connections.
			Int32 approvedConnectionCount = consideredEslLabels.Count / BaseStations.Count + 1;

			Int32 undecidedAllowedMAXLqiThreshold;
			Int32 lastMatchedLqiBorder;
			do
				{
				// The capacity used in this trial is saved before it grows, so the final solve
				// repeats the winning trial's capacity.
				undecidedAllowedMAXLqiThreshold = approvedConnectionCount;
				// BinarySearch on LQI values that don't mess up matching.
				lastMatchedLqiBorder = BinarySearchOptimalLQIForMatching(consideredEslLabels, approvedConnectionCount);
				// If allowed maximum esl connections are tried without any luck there is a possibility of getting matching by
				// increasing allowed maximum esl connections.
				// Approved connections uses digits after comma to avoid huge decrease rates.
				approvedConnectionCount = Convert.ToInt32(approvedConnectionCount * 1.015 + 1);

				// Decrease threshold LQI value after 5 trials.
				numberOfTrials++;
				// Every fifth trial resets the capacity and lowers the required LQI by 5, so the
				// loop ends once the threshold falls to the best border found, which is at least
				// -1.
				if (numberOfTrials % 5 == 0)
					{
					approvedConnectionCount = consideredEslLabels.Count / BaseStations.Count + 1;
					minAllowedLQIThreshold -= 5;
					}
				}
			while (lastMatchedLqiBorder < minAllowedLQIThreshold);

			DinicMaxFlow currentConfiguration = SetupDinicMaxFlowSolver(consideredEslLabels, lastMatchedLqiBorder, undecidedAllowedMAXLqiThreshold);
			currentConfiguration.Start();
			// Matchings are read only after Start has computed the flow.
			currentConfiguration.FindMatching(0);
			MoveEslsAccordingToMatching(consideredEslLabels, currentConfiguration.Matchings);
			}

		public int GetProgressionState()
			{
			// Restarting timeout interval.
			if (BalancingTimeoutTimer != null)
				{
				BalancingTimeoutTimer.Interval = BALANCING_TIMEOUT;
				BalancingTimeoutTimer.Enabled = true;
				}
			// Percent of expected poll events seen; calling this also rearms the balancing
			// timeout, so a caller that stops polling progress lets the balancing time out.
			return TotMoveEventsOccured * 100 / TotMoveEventsRequired;
			}

		/// <summary>
		/// Terminates balancing process in case of timeout.
		/// </summary>
		private void StopSearchingLQIValues()
			{
			// The timer is disposed here, so calling this twice, or Terminate after a timeout,
			// touches a disposed timer.
			LQIFindTimeoutTimer.Enabled = false;
			LQIFindTimeoutTimer.Dispose();
			for (int i = 0; i < BaseStations.Count; i++)
				{
				BaseStations[i].EslPollEvent -= EslPollDelegate;
				BaseStations[i].EslAssociateEvent -= EslAssociateDelegate;
				}
			}

		public void Terminate()
			{
			StopSearchingLQIValues();
			}

		/// <summary>
		/// Timeout method for balancing timeout.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void OnBalancingTimeout(Object source, ElapsedEventArgs e)
			{
			BalancingTimeoutTimer.Enabled = false;
			BalancingTimeoutTimer.Dispose();
			BalancingTimeoutTimer = null;
			StopSearchingLQIValues();
			}

		/// <summary>
		/// Time out method for pool timeout to fill ESL LQI values.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void OnLQITableFillingProcessTimeout(Object source, ElapsedEventArgs e)
			{
			StopSearchingLQIValues();
			// Forces progress to 100 percent even when some label never reported on every station.
			TotMoveEventsOccured = TotMoveEventsRequired;    // To indicate end of the ESL scanning on the receptacle.
			// The matching runs on the timer thread once the scan has gone quiet.
			FindBalancedMatching(MIN_ALLOWED_LQI_THRESHOLD);
			}

		/// <summary>
		/// Delegation method For Pool event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EslPollDelegate(object sender, EslEventArgs e)
			{
			EslLabel esl = e.esl;
			ulong eslMacUlong = esl.MAC.Int64;
			// Only labels of this balancer whose flag was cleared by an association are handled,
			// so a duplicate poll after one association records its LQI once.
			if (EslPollHasBeenReceived.ContainsKey(eslMacUlong) && !EslPollHasBeenReceived[eslMacUlong])
				{
				EslPollHasBeenReceived[eslMacUlong] = true;
				// If eslLabel has already been moved to all base stations then skip and go to next esl.
				if (++EslTotalTimesMoved[eslMacUlong] > BaseStations.Count)
					return;
				TotMoveEventsOccured++;
				int eslId = EslIdTable[eslMacUlong];
				int bsId = BaseStationIdTable[esl.BaseStation.MAC.Int64];
				// A poll with no LQI records 0, which still beats the -1 "not measured" marker, so
				// GetBestLQICandidateForEsl can pick a station that reported nothing.
				LQIValueTable[eslId][bsId] = esl.lqi ?? 0;
				// Each accepted poll restarts the scan timeout, so the table is finalised two
				// minutes after the last new poll rather than two minutes after the start.
				LQIFindTimeoutTimer.Interval = LQI_FIND_TIMEOUT;
				LQIFindTimeoutTimer.Enabled = true;
				// Move to the next base station.
				if (EslTotalTimesMoved[eslMacUlong] != BaseStations.Count)
					{
					// The label started on InitialBaseStation and StartBalancing already moved it
					// to initial+1, so after k polls the next station is initial+k+1 modulo the
					// count; with 3 stations and initial 0 the visits run 1, 2, 0.
					int nextBaseStationId = (InitialBaseStation[eslMacUlong] + EslTotalTimesMoved[eslMacUlong] + 1) % BaseStations.Count;
					EslBaseStation eslBaseStation = BaseStations[nextBaseStationId];
					// Check validity of the next base station and move
					if (eslBaseStation.PanId != null)
						{
						esl.Associate((byte)eslBaseStation.Channel, (ushort)eslBaseStation.PanId, (ushort)eslBaseStation.LanId);
						}
					}
				}
			}

		/// <summary>
		/// Delegation method for Associate event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EslAssociateDelegate(object sender, EslEventArgs e)
			{
			ulong eslMac = e.esl.MAC.Int64;
			// Clearing the flag only on a successful association arms EslPollDelegate to accept
			// the next poll from the new station.
			if (e.Associated && EslPollHasBeenReceived.ContainsKey(eslMac))
				{
				EslPollHasBeenReceived[eslMac] = false;
				}
			}

		/// <summary>
		/// Initializes Balancer timers.
		/// </summary>
		public void InitializeTimers()
			{
			LQIFindTimeoutTimer = new Timer();
			LQIFindTimeoutTimer.Elapsed += new ElapsedEventHandler(OnLQITableFillingProcessTimeout);
			LQIFindTimeoutTimer.Interval = LQI_FIND_TIMEOUT;
			LQIFindTimeoutTimer.AutoReset = false;

			BalancingTimeoutTimer = new Timer();
			BalancingTimeoutTimer.Elapsed += new ElapsedEventHandler(OnBalancingTimeout);
			BalancingTimeoutTimer.Interval = BALANCING_TIMEOUT;
			BalancingTimeoutTimer.AutoReset = false;
			}

		/// <summary>
		/// Starts balancing procedure.
		/// </summary>
		public void StartBalancing()
			{
			for (int i = 0; i < BaseStations.Count; i++)
				{
				// Duplicate MACs among stations or labels make Dictionary.Add throw here.
				BaseStationIdTable.Add(BaseStations[i].MAC.Int64, i);
				}
			for (int i = 0; i < EslLabels.Count; i++)
				{
				EslLabel eslLabel = EslLabels[i];
				ulong eslMacUlong = eslLabel.MAC.Int64;
				// Starting at true ignores polls until the first association clears the flag.
				EslPollHasBeenReceived.Add(eslMacUlong, true);
				InitialBaseStation.Add(eslMacUlong, BaseStationIdTable[eslLabel.BaseStation.MAC.Int64]);
				EslIdTable.Add(eslMacUlong, i);
				EslIsMatched.Add(eslMacUlong, false);
				EslTotalTimesMoved.Add(eslMacUlong, 0);
				}
			for (int i = 0; i < EslLabels.Count; i++)
				{
				LQIValueTable.Add(new List<int>());
				for (int j = 0; j < BaseStations.Count; j++)
					{
					LQIValueTable[i].Add(-1);  // -1 stands for empty
					}
				}
			InitializeTimers();
			foreach (EslBaseStation bs in BaseStations)
				{
				bs.EslPollEvent += EslPollDelegate;
				bs.EslAssociateEvent += EslAssociateDelegate;
				}

			// Associate esls to initial possible base station( LQI values tried in LQI filling process).
			foreach (EslLabel eslLabel in EslLabels)
				{
				ulong eslMacUlong = eslLabel.MAC.Int64;
				// The label's own current LQI fills its initial station's cell before any move; a
				// missing value keeps the -1 marker.
				LQIValueTable[EslIdTable[eslMacUlong]][InitialBaseStation[eslMacUlong]] = eslLabel.lqi ?? -1;
				// The first move goes to the station after the initial one, which keeps the
				// rotation in EslPollDelegate consistent.
				int initialBaseStationId = (InitialBaseStation[eslMacUlong] + 1) % BaseStations.Count;
				EslBaseStation bs = BaseStations[initialBaseStationId];
				if (bs.PanId != null)
					eslLabel.Associate((byte)bs.Channel, (ushort)bs.PanId, (ushort)bs.LanId);
				}
			// Total association event count which occur in the whole balancing process.
			TotMoveEventsOccured = 0;
			// Every label is expected to report once per station; GetProgressionState divides by
			// this, so an empty label or station list makes that division fail.
			TotMoveEventsRequired = EslLabels.Count * BaseStations.Count;
			}



		// ESL labels & base stations of interest.
		private List<EslLabel> EslLabels { get; set; }
		private List<EslBaseStation> BaseStations { get; set; }
		// Takes base stations macs as key and their id as value.
		private Dictionary<ulong, int> BaseStationIdTable { get; set; }
		// Takes eslMac as key and initial base station id which esl connected to at the beginning of the class life as value.
		private Dictionary<ulong, int> InitialBaseStation { get; set; }
		// Takes eslMac as key and esl id as value.
		private Dictionary<ulong, int> EslIdTable { get; set; }
		// Takes eslMac as key and total time that it moved in the move-pool loop as value.
		private Dictionary<ulong, int> EslTotalTimesMoved { get; set; }
		// Takes eslMac as key and indicates whether pool has been received.
		private Dictionary<ulong, bool> EslPollHasBeenReceived { get; set; }
		// Takes eslMac as key and indicates whether it is matched.
		private Dictionary<ulong, bool> EslIsMatched { get; set; }
		/* Two dimensional list. First index represents esl id, second represents base station id and at the end
		 * LQIValueTable[eslId][baseStationId] holds value of Link-Quality-Indicator for desired esl when it
		 * connected to desired base station.
		 */
		private List<List<int>> LQIValueTable { get; set; }
		// Signifies total move count occurred in whole balancing procedure.
		private Int32 TotMoveEventsOccured { get; set; }
		// Signifies total move count that will have occurred in whole balancing procedure.
		private Int32 TotMoveEventsRequired { get; set; }

		// Checks timeout for LQI find process.
		private Timer LQIFindTimeoutTimer { get; set; }
		// Checks timeout for balancing.
		private Timer BalancingTimeoutTimer { get; set; }
		// Global random number generator.
		private Random RandomNumberGenerator { get; set; }


		}
	}
