using ScheduleDataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        public IScheduleData ScheduleData;
        public Job Job;
        public Operation OperationItem;
        public List<ProdResourceClass> EmployeeAsProdResourceItems;
		public List<ProdResourceClass> MouldAsProdResourceItems;
        public List<ProdResourceClass> ProdResourceItems;
        public List<AvailableTimeClass> AvailableTimeItems;
        public List<AvailableTimeClass> ScheduledAvailableTimeItems;
        public MachineClass MachineItem;

		public IOperation Operation
        {
            get { return OperationItem.OperationItem; }
            set { OperationItem.OperationItem = value; }
        }

        public double SetupTimeAsMilliSecond;
        public double RunTimeAsMilliSecond;
        public IOperation nextOperationOnMachine;

        public double setupTimeForNextOperationAsMilliSecond;
        public double oldSetupTimeForNextOperationAsMilliSecond;

		public DateTime StartTime;
		public DateTime ScheduledStartTime;
		public DateTime StartTimeWithOutSetupTime;
		public TFuzzyValueList FuzzyValueList;
		public DateTime CompletionTime;
		public double TardinessAsHour;
		public double RemainingHours;
		
		
		public bool ruleViolationOfMaterialRotation;
		public bool prodResourceChange;
		public bool isPreRequirementDone;
        
		public bool ManuelAssemblyProcessorCountFixed;
		public double ManuelAssemblyProcessorCount;


        public MinimumStartTime MinStartTimeForMachineAvailablity;
        public MinimumStartTime MinStartTimeForProdResourcesAvailablity;
        public MinimumStartTime MinStartTimeForPreRequirements;
		public MinimumStartTime MinStartTimeForMetarialRequirementPlan;
        public MinimumStartTime MinStartTimeForCanProducibleTogether;
		public MinimumStartTime MinStartTimeForOvenOrBoilerMinOccupancyRate;

		public List<MinimumStartTime> MinStartTimeList;

        /// <summary>
        /// The start is the latest of all the constraints. The constructor always adds at least
        /// five entries, so Max has values to compare.
        /// </summary>
        public DateTime MinStartTime
        {
            get
			{
				if (this.AvailableMachine.SampleMachine.Type == TMachineType.mtSubcontractor)
				{
					//fason de inifinity capacity olabilir
					if (this.AvailableMachine.SampleMachine.InfinityCapacity)
					{
						// A subcontractor with infinite capacity can only start on a departure
						// date, so the latest constraint is moved to the next one.
						DateTime dt = MinStartTimeList.Max(x => x.value);
						return Utility.GetNextDepartureDateOfSubContractor(this.AvailableMachine.SampleMachine, this.AvailableMachine.AvailableTimeList, dt);
					}
					return MinStartTimeList.Max(x => x.value);
				}
				else
					return MinStartTimeList.Max(x => x.value);
			}
        }

		private double fProductionOperationQuantity;
		public double ProductionOperationQuantity
		{
			get { return this.fProductionOperationQuantity; } 
			// Setting the quantity always recomputes the run time. The constructor writes the
			// backing field directly and computes the run time itself.
			set { this.fProductionOperationQuantity = value; CalculateRunTimeAsMilliSecond(); }
		}

		
        public bool isFirstOprOnJobOperationList;
        public bool isLastOprOnJobOperationList;
        public double QuantityToNextOperation;

        public Machine AvailableMachine;
		public double ScheduledQuantity;
        public int Priority
        {
            get
            {
				// Without a machine item the priority defaults to 1.
				if (MachineItem != null)
					return MachineItem.Priority;
				return 1;
            }
        }
        


        private Dictionary<OperationProdResourceMachineInfo, DateTime> UpdatedCanProducibleTogetherOprmiDic;

        public OperationProdResourceMachineInfo(Job pJobItem, Operation pOperationItem, MachineClass pMachineItem, IScheduleData pScheduleData, DateTime pBaseTime, Machine pAvailableMachine)
        {
			WorkerNeeds = new Dictionary<string, double>();
			MyList = new List<BoilerStartEndDate>();

			// Must be set before the run time is computed, since that computation writes it onto
			// the machine.
			ManuelAssemblyProcessorCount = 1;

            AvailableTimeItems = new List<AvailableTimeClass>();
            ScheduledAvailableTimeItems = new List<AvailableTimeClass>();
            ProdResourceItems = new List<ProdResourceClass>();
            
				EmployeeAsProdResourceItems = new List<ProdResourceClass>();
				MouldAsProdResourceItems = new List<ProdResourceClass>();
			
            
            UpdatedCanProducibleTogetherOprmiDic = new Dictionary<OperationProdResourceMachineInfo, DateTime>();
            OperationItem = pOperationItem;
            this.AvailableMachine = pAvailableMachine;
            // Quantity, Job and MachineItem must all be set before the run time is computed below,
            // since that computation reads them.
            this.fProductionOperationQuantity = pOperationItem.QuantityToSchedule;
            this.Job = pJobItem;
            this.Job.ProductionOrder.Clc_DeliveryDate = pJobItem.JobItem.ProductionOrder.Clc_DeliveryDate;
            MachineItem = pMachineItem;
            ScheduleData = pScheduleData;
            this.CalculateRunTimeAsMilliSecond();
            this.SetupTimeAsMilliSecond = 0;
            this.setupTimeForNextOperationAsMilliSecond = 0;
            this.oldSetupTimeForNextOperationAsMilliSecond = 0;


            MinStartTimeForPreRequirements = new MinimumStartTime(pBaseTime);
            MinStartTimeForMachineAvailablity = new MinimumStartTime(pBaseTime);
            MinStartTimeForProdResourcesAvailablity = new MinimumStartTime(pBaseTime);
            // This constraint starts from the order's release date rather than the base time, and
            // it is counted only when the material plan check is on.
            MinStartTimeForMetarialRequirementPlan = new MinimumStartTime(this.Job.ProductionOrder.ReleaseDate);
            MinStartTimeForCanProducibleTogether = new MinimumStartTime(pBaseTime);
			MinStartTimeForOvenOrBoilerMinOccupancyRate = new MinimumStartTime(pBaseTime);

            MinStartTimeList = new List<MinimumStartTime> { MinStartTimeForPreRequirements, MinStartTimeForMachineAvailablity, MinStartTimeForProdResourcesAvailablity , MinStartTimeForCanProducibleTogether};
            if (Utility.CheckMetarialRequirementPlan)
            {
                MinStartTimeList.Add(MinStartTimeForMetarialRequirementPlan);
            }

			// The occupancy constraint applies only to ovens and boilers.
			if (MachineItem.Machine.Type == TMachineType.mtOven || MachineItem.Machine.Type == TMachineType.mtBoiler)
			{
				MinStartTimeList.Add(MinStartTimeForOvenOrBoilerMinOccupancyRate);
			}


			FuzzyValueList = new TFuzzyValueList();
			

            this.ruleViolationOfMaterialRotation = false;
            this.prodResourceChange = false;
            this.isPreRequirementDone = false;
            // Reference comparison. UnSchedule uses the first-operation flag to choose between
            // job-level and operation-level usage records.
            this.isFirstOprOnJobOperationList = (pOperationItem == this.Job.OperationList.First());
            this.isLastOprOnJobOperationList = (pOperationItem == this.Job.OperationList.Last());

            // Never below 1.
            this.QuantityToNextOperation = Math.Max(1, Utils.GetQuantityToNextOperationAsQuUnit1(this.Job.JobItem, this.OperationItem.OperationItem, MachineItem.Machine, Utility.LotValuePolicy));
            this.ScheduledStartTime = this.ScheduleData.StartDate;
			this.TotalWorkerNeeds = 0;
			this.MachineCountOfRoboticMachineGroup = 0;

			this.isFullOtomatic = false;
			this.Group = null;

			this.RoboticGroupValueList = new Dictionary<string, Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>>();

			this.firstOfGroup = false;

			IndexValue = 0;

			MinStartTimeForAlgorithm = new MinimumStartTime(pBaseTime);
			// Added last and for every machine type.
			MinStartTimeList.Add(MinStartTimeForAlgorithm);
			
			CanProducedTogetherDic = new Dictionary<string, bool>();
        }

        public void PrepareProdResourceItems()
        {
			try{
				try
				{
					Utility.ProfilerStart("PrepareProdResourceItems");
					PrepareEmployeeAsProdResourceItems();
					PreparMouldAsProdResourceItems();
				}
				catch (Exception exp)
				{
					throw new Dorlevel.Schedule.BaseAlgorithmException("Kaynakları personel için olanlar ve kalıp için olanlar olarak başka listelere atanması işleminde hata", "PrepareProdResourceItems", exp);
				}
			}
			finally
			{
				// In the outer finally, so the profiler is stopped even when the wrapped error is
				// thrown.
				Utility.ProfilerStop("PrepareProdResourceItems");
			}
        }

		private void PrepareEmployeeAsProdResourceItems()
		{
			// The employee and mould lists are rebuilt from ProdResourceItems. Resources added
			// later appear in them only after PrepareProdResourceItems runs again.
			EmployeeAsProdResourceItems = (from x in ProdResourceItems where x.ProdResource.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee select x).ToList();
		}

		private void PreparMouldAsProdResourceItems()
		{
			// Every resource that is not an employee counts as a mould.
			MouldAsProdResourceItems = (from x in ProdResourceItems where (x.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee) select x).ToList();
		}

		public string GetProdOprProdResMakGroupKey()
		{
			// The mould part keeps list order, so the same moulds in another order give a
			// different key.
			return Job.JobItem.Product.Code + "##" + Job.JobItem.Product.ConfigCode + "##" + Operation.Code + "##" + GetProdOprProdResMakGroupKeyForProdResources() + "##" + MachineItem.Machine.Code;
		}
		public string GetProdOprProdResMakGroupKeyForProdResources()
		{
			string key="";
			foreach (var item in MouldAsProdResourceItems)
			{
				// Codes are joined with "$$", with no separator before the first one. Moulds A and
				// B give "A$$B".
				key = key + (key==""? "":"$$") + item.ProdResourceCode;
			}
			return key;
		}
        

        /// <summary>
        /// With pRemoveCandidate the committed placement is undone: ScheduledAvailableTimeItems and
        /// ScheduledQuantity are used, and stock, documents and orders are returned. Without it
        /// only the tentative AvailableTimeItems and the full ProductionOperationQuantity are taken
        /// back, and no candidate usage is touched.
        /// </summary>
        public void UnSchedule(bool pRemoveCandidate)
        {
            try
            {
                double unscheduledQuantity = this.ProductionOperationQuantity;

                List<AvailableTimeClass> tempAvailableTimeItems;
                if (pRemoveCandidate)
                {
                    tempAvailableTimeItems = this.ScheduledAvailableTimeItems;
					unscheduledQuantity=this.ScheduledQuantity;
					this.ScheduledQuantity=0;
                }
                else
                    tempAvailableTimeItems = this.AvailableTimeItems;


                IJobScheduleInfoList jobScheduleInfoList = this.Operation.ScheduleInfoList;

				if (jobScheduleInfoList != null)
				{
					// Runs backwards so that RemoveScheduleInfoAt does not shift the indexes still
					// to be visited.
					for (int i = jobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
					{
						IJobScheduleInfo scheduleInfoItem = jobScheduleInfoList.GetScheduleInfo(i);
						if (scheduleInfoItem != null)
						{
							// Records are removed only on this machine and only inside the span
							// from the first slot's start to the last slot's end, so the slot list
							// must be in time order. First() and Last() throw on an empty list
							// whenever the operation has records.
							if ((scheduleInfoItem.MachineCode == this.MachineItem.Machine.Code) && (scheduleInfoItem.StartDate >= tempAvailableTimeItems.First().StartTime) && (scheduleInfoItem.EndDate <= tempAvailableTimeItems.Last().EndTime))
							{
								this.Operation.ScheduleInfoList.RemoveScheduleInfoAt(i);
							}
						}
					}
				}

                List<CandidateUsageClass> ulist = new List<CandidateUsageClass>();

                foreach (AvailableTimeClass item in tempAvailableTimeItems)
                {
                    // Zero-length or reversed slots have no usages to return.
                    if (DateTime.Compare(item.EndTime, item.StartTime) > 0)
                    {
                        if (pRemoveCandidate)
                        {
                            try
                            {
                                if (item.usedCandidates != null)
                                {

                                    // Only the first operation of the job consumes orders, stock
                                    // and documents at job level. Later operations hold only
                                    // order-to-operation links, so only those are removed.
                                    if (this.isFirstOprOnJobOperationList)
                                    {
										for (int lv=0; lv<item.usedCandidates.Count; lv++) 
										{
											CandidateUsageClass it=item.usedCandidates.ElementAt(lv);
                                            switch (it.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    this.Job.JobItem.UsedCandidateJobList.RemoveUsedCandidateJob(it.CandidateJob.ProductionOrder.Number, it.StartDate, it.EndDate, it.Quantity, it.MachineCode, this.MachineItem.Machine.Code, it.CandidateJobOperation.Code, this.Operation.Code);
                                                    it.CandidateJob.ConsumingJobList.RemoveConsumingJob(this.Job.ProductionOrder.Number, it.StartDate, it.EndDate, it.Quantity, it.MachineCode, this.MachineItem.Machine.Code, it.CandidateJobOperation.Code, this.Operation.Code);

                                                    OperationItem.RemoveUsedProdOrder(it.CandidateJob);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    IInventoryOnhandInfo invInfo = it.UsedProduct.InventoryOnhandInfo;
													invInfo.IncreaseRemainingQuantitiy(it.Quantity, it.ReservedInventoryUsage, Job.ProductionOrder.OrderNo, Job.ProductionOrder.OrderControl);
                                                    this.Job.JobItem.UsedInventoryOnhandList.RemoveUsedInventoryOnhand(it.UsedProduct.Code, it.UsedProduct.ConfigCode, it.Quantity, this.MachineItem.Machine.Code, this.Operation.Code);

                                                    OperationItem.RemoveUsedItemCode(it.UsedProduct);

                                                    PreRequirement preReqItem = this.Job.PreRequirementList.FirstOrDefault(x => (x.PreRequirementItem.Product.Code == it.UsedProduct.Code && x.PreRequirementItem.Product.ConfigCode == it.UsedProduct.ConfigCode));
                                                    if (preReqItem != null)
                                                    {
                                                        // Keeps the free-stock count of the matching
                                                        // prerequirement in step with the stock returned
                                                        // above.
                                                        preReqItem.UsedFreeInventoryOnhandQuantity -= it.Quantity;
                                                    }
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    IDocument document = it.CandidateDocument.Document;
                                                    this.Job.JobItem.UsedCandidateDocumentList.RemoveUsedCandidateDocument(document.DocumentType, document.DocNumber, document.DocCont, it.Quantity, this.MachineItem.Machine.Code, this.Operation.Code);
                                                    // The quantity taken from the document is added
                                                    // back.
                                                    it.CandidateDocument.Document.DocumentQuantity = it.CandidateDocument.Document.DocumentQuantity + it.Quantity;
                                                    OperationItem.RemoveUsedDocument(it.CandidateDocument.Document);
                                                    break;
                                            }
                                    	}
                                        ulist.AddRange(item.usedCandidates);
                                    }
                                    else
                                    {
										for (int lv=0; lv<item.usedCandidates.Count; lv++) 
										{
											CandidateUsageClass it=item.usedCandidates.ElementAt(lv);
                                            if (it.CandidateType == TCandidateType.ctJob)
                                            {
                                                this.Operation.UsedCandidateOperationList.RemoveUsedCandidateOperation(it.CandidateJob.ProductionOrder.Number, it.StartDate, it.EndDate, it.Quantity, it.MachineCode, this.MachineItem.Machine.Code, it.CandidateJobOperation.Code, this.Operation.Code);
                                                it.CandidateJobOperation.ConsumingOperationList.RemoveConsumingOperation(this.Job.ProductionOrder.Number, it.StartDate, it.EndDate, it.Quantity, it.MachineCode, this.MachineItem.Machine.Code, it.CandidateJobOperation.Code, this.Operation.Code);

                                            }
                                        }
                                        ulist.AddRange(item.usedCandidates);
                                    }
                                }
                            }
                            catch (Exception exp1)
                            {
                                throw new Dorlevel.Schedule.BaseAlgorithmException("Geçici olarak kullanılan ön ihtyaclarla ilgili kayıtların geri alınması sırasında hata", "UnSchedule", exp1);
                            }
							
							
                        }
                    }
                }

				if (pRemoveCandidate && ulist.Count > 0)
				{
					// One lot value cache entry is removed per candidate production order. The key
					// is built from that order's first usage only.
					Dictionary<string, List<CandidateUsageClass>> dic = ulist.Where(x => x.CandidateType == TCandidateType.ctJob).GroupBy(x => x.CandidateJob.ProductionOrder.Number).ToDictionary(g => g.Key, g => g.ToList());
					foreach (var kvp in dic)
					{
						if (kvp.Value.Count>0)
						{
						CandidateUsageClass it = kvp.Value.First();
						string oprLotHashKey = Utility.GetOprLotValueHashKey(it.CandidateJob.ProductionOrder.Number, it.CandidateJobOperation);
						Utility.oprLotValueHash.Remove(oprLotHashKey);
						}

					}
				}

				
				// A partial undo can drop the operation below its target. For example, with 100 to
				// schedule and 100 scheduled, removing 40 leaves 60 and IsScheduled becomes false.
				OperationItem.ScheduledQuantity -= unscheduledQuantity;
				
                this.Operation.IsScheduled = Utils.CompareValue(OperationItem.ScheduledQuantity , OperationItem.QuantityToSchedule) >= 0;
                // Cleared so the same slots are not undone twice.
                tempAvailableTimeItems.Clear();


            }
            catch (Exception exp)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Gecici olarak makineye yerleştirimi yapılmış işin makineden kaldırılması işleminde hata", "UnSchedule", exp);
            }
        }


        public void CalculateRunTimeAsMilliSecond()
        {
            // The processor count is written onto the machine first, so the run time reflects
            // ManuelAssemblyProcessorCount.
            this.MachineItem.Machine.ProcessorCount = this.ManuelAssemblyProcessorCount ;
            this.RunTimeAsMilliSecond = CalculateRunTimeAsMilliSecond(this.ProductionOperationQuantity);

        }

        public double CalculateRunTimeAsMilliSecond(double Quantity)
        {
            return Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(this.Job.JobItem, this.Operation, this.MachineItem.Machine, this.Job.Product, Quantity);
        }

        public double CalculateSetupTimeAsMilliSeconds(bool forNextOperation, TSetupTimeType tSetupTimeType, DateTime AvailableTime)
        {
			List<String> list=null;
            try
            {
				Utility.ProfilerStart("CalculateSetupTimeAsMilliSeconds");

				list = ProdResourceItems.Select(x => x.ProdResourceCode).ToList();
                // Setup time depends on the codes of all resources, employees included.
                return Utils.CalculateSetupTimeAsMilliSeconds(ScheduleData, this.Operation, MachineItem.Machine, forNextOperation, tSetupTimeType, AvailableTime, list, Utility.SetuptimeControl, Utility.ProdResourceControl);
            }
            catch (Exception exp)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Hazırlık süresinin bulunması sırasında hata", "CalculateSetupTimeAsMilliSeconds", exp);
            }
			finally{
				Utility.ProfilerStop("CalculateSetupTimeAsMilliSeconds");
			}
        }

  		public void AddToProdResourceItems(ProdResourceClass prodResourceItem)
		{
			ProdResourceItems.Add(prodResourceItem);
		}

	

        #region <<<<  Find intersection for RunTime and Available Times  >>>>

		internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntime(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType, bool forFirstPartOfContinuousFlag = false)
        { 
           
			// A zero or negative run time always throws.
			if (RunTimeAsMilliSecond > 0)
            {
                try
                {
					Utility.ProfilerStart("FindIntersectAvailableTimesOfRuntime");

					// Dispatches by machine type. Types not listed are handled as a single
					// processor. The continuous-part flag is passed only to continuous ovens and
					// assembly lines.
					switch (MachineItem.Machine.Type)
					{
						case TMachineType.mtSubcontractor:
							return FindIntersectAvailableTimesOfRuntimeForSubContractor(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
						case TMachineType.mtContinuousOven:
						case TMachineType.mtAssemblyLine:
							return FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType, forFirstPartOfContinuousFlag);
						case TMachineType.mtMultipleProcessor:
							return FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
						case TMachineType.mtOven:
							return FindIntersectAvailableTimesOfRuntimeForOvenMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
						case TMachineType.mtSingleProcessor:
							return FindIntersectAvailableTimesOfRuntimeForSingleMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
						case TMachineType.mtManuelAssembly:
							return FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
						case TMachineType.mtBoiler:
							return FindIntersectAvailableTimesOfRuntimeForBoilerMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
						default:
							return FindIntersectAvailableTimesOfRuntimeForSingleMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
					}
                }
                catch (Exception exp)
                {
                    throw new Dorlevel.Schedule.BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için makine ve kaynaklarında uygun zaman bulma işlemi sırasında hata", "FindIntersectAvailableTimesOfRuntime", exp);
                }
				finally
				{
					Utility.ProfilerStop("FindIntersectAvailableTimesOfRuntime");
				}
            }
            else
                throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklarında uygun zaman bulunmak istenen işlemin süresi 0 dır", "FindIntersectAvailableTimesOfRuntime");
        }

		internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForSingleMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
		{
			try
			{
				Utility.ProfilerStart("FindIntersectAvailableTimesOfRuntimeForSingleMachine");
				
				List<AvailableTimeClass> availableTimes = new List<AvailableTimeClass>();

				double acumulatedMilliSecond = 0;
				bool anyScheduledJobFlag = false;
				DateTime lastAvailableTimeHuman = BaseTime;
				// Collects common free slots of the machine and its resources, in time order,
				// until their total length reaches the run time.
				while (acumulatedMilliSecond < RunTimeAsMilliSecond)
				{

					AvailableTimeClass tempAvailableTimeItem = IntersectAvailableTimeOfMachineAndProdResources(lastAvailableTimeHuman, ScheduleInfoType);

					if (tempAvailableTimeItem != null)
					{
						if (availableTimes.Count > 0)
						{
							// Only the stretch from the previous slot's end to the new slot's end
							// is checked. Earlier stretches were already checked when their slots
							// were added.
							anyScheduledJobFlag = AnyScheduledJobBeetwenDatetimes(availableTimes.Last().EndTime, tempAvailableTimeItem.EndTime, ref lastAvailableTimeHuman);

							

							if (anyScheduledJobFlag)
							{
								// On a first try, a conflict restarts the search. Collected slots
								// and the total are dropped, and the next intersection is searched
								// from the point the check wrote into lastAvailableTimeHuman.
								// Otherwise the partial list is returned with InteminglingFlag
								// set.
								if (forFirstTimeFlag)
								{
									BaseTime = lastAvailableTimeHuman;
									availableTimes.Clear();
									acumulatedMilliSecond = 0;
								}
								else
								{
									InteminglingFlag = true;
									return availableTimes;
								}
							}
							else
							{
								acumulatedMilliSecond += tempAvailableTimeItem.TotalMilliSeconds;
								availableTimes.Add(tempAvailableTimeItem);
								lastAvailableTimeHuman = tempAvailableTimeItem.EndTime;
							}

						}
						else
						{
							// A conflict on the first slot always returns, whatever
							// forFirstTimeFlag is.
							anyScheduledJobFlag = IsItInScheduledJob(tempAvailableTimeItem.StartTime, tempAvailableTimeItem.EndTime, ref BaseTime);
							if (anyScheduledJobFlag)
							{
								InteminglingFlag = true;
								return availableTimes;
							}

							acumulatedMilliSecond += tempAvailableTimeItem.TotalMilliSeconds;
							
							availableTimes.Add(tempAvailableTimeItem);
							lastAvailableTimeHuman = tempAvailableTimeItem.EndTime;
						}
					}
					else
						throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
				}

				
				if (availableTimes.Count > 0)
				{
					//secilen son zaman dilimi fazladan secilmis demektir.
					//intersectin uzunlugu biraz daha fazla hesaplanmis olmali ve biten zaman dilimi daha sonra secilmis olmali
					AvailableTimeClass tempRec = availableTimes.Last();
					// The loop adds whole slots, so the total usually overshoots the run time, and
					// the overshoot always sits in the last slot. Pulling that slot's end back
					// makes the span exactly the run time: 5,400,000 ms collected for a 3,600,000
					// ms run moves the end back by 1,800,000 ms (30 minutes).
					tempRec.EndTime = tempRec.EndTime.AddMilliseconds((-1) * (acumulatedMilliSecond - RunTimeAsMilliSecond));
					// This check covers the whole span after trimming, so the overshoot cut off
					// above cannot raise a conflict. On a conflict, BaseTime is moved by the
					// callee and the list is returned without quantities.
					anyScheduledJobFlag = AnyScheduledJobBeetwenDatetimes(availableTimes.First().StartTime, availableTimes.Last().EndTime, ref BaseTime);
					if (anyScheduledJobFlag)
					{
						InteminglingFlag = true;
						return availableTimes;
					}
					else
					{
						Utility.setAvailableTimesQuantities(availableTimes, RunTimeAsMilliSecond, Quantity);
						return availableTimes;
					}

				}
				else
				{
					// Reached only when the run time is zero or negative. A positive run time
					// always adds a slot, returns or throws inside the loop.
					throw new Dorlevel.Schedule.BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
				}
			}
			finally
			{
				Utility.ProfilerStop("FindIntersectAvailableTimesOfRuntimeForSingleMachine");
			}
		}

		/// <summary>
		/// Returns true when another operation on the machine, or a shortage of a resource, falls
		/// inside the span; BaseTime then holds the time to retry from. A machine conflict returns
		/// at once. For resources the loop does not stop, so BaseTime ends as the value from the
		/// last short resource in the list.
		/// </summary>
		private bool AnyScheduledJobBeetwenDatetimes(DateTime pStartTime, DateTime pEndTime, ref DateTime BaseTime)
		{
			try
			{
				Utility.ProfilerStart("AnyScheduledJobBeetwenDatetimes");

				bool retVal = false;

				IOperation nextOP = this.AvailableMachine.SampleMachine.OperationAfterTime(pStartTime);
				if (nextOP != null)
				{
					IJobScheduleInfo iJSI = Utils.GetLastScheduleInfoOnMachine(nextOP.ScheduleInfoList, this.AvailableMachine.SampleMachine.Code, true);
					if (iJSI != null)
					{
						// Only the first operation after pStartTime is looked at. It conflicts
						// when its availability end falls before pEndTime.
						if (iJSI.EndDateForAvailability < pEndTime)
						{
							retVal = true;
							BaseTime = iJSI.EndDateForAvailability;
							return retVal;
						}
					}

				}


				//Kaynaklarin planlandigi islemleri baz alip uygun zaman belirlenmesini sagla
				if (this.ProdResourceItems != null)
				{
					foreach (ProdResourceClass item in this.ProdResourceItems)
					{
						// While the operation belongs to a group, employee resources are not
						// checked here.
						if (this.Group == null || !(item.ProdResource.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee))
						{
						double availableCount = item.ProdResource.HowManyAvailableBetween(pStartTime, pEndTime);
						if (availableCount < item.RequiredProdResourceCount)
						{
							// The resource is short in the span, so the retry time is its next
							// slot with at least the required count. Having no such slot is
							// treated as an error.
							IAvailableTimeList collatedAvailableTimeList = item.ProdResource.AvailableTimesForQuantity(item.RequiredProdResourceCount);
							if (collatedAvailableTimeList != null)
							{
								IAvailableTime it = collatedAvailableTimeList.GetNextAvailableTimeAfterTime(pStartTime);
								if (it != null)
								{
									retVal = true;
									BaseTime = it.StartTime;
								}
								else
									throw new Dorlevel.Schedule.BaseAlgorithmException(item.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
							}
							else
								throw new Dorlevel.Schedule.BaseAlgorithmException(item.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
						}
						}
					}
				}
				return retVal;
			}
			finally
			{
				Utility.ProfilerStop("AnyScheduledJobBeetwenDatetimes");
			}
		}
        #endregion


		public double TotalWorkerNeeds;

		public int MachineCountOfRoboticMachineGroup;
		public bool isFullOtomatic;
		public Group Group;

		public Dictionary<String, Dictionary<String, List<CandidateEmployeesSimultaneouslyWorkingSet>>> RoboticGroupValueList;
		public Dictionary<string, double> WorkerNeeds;

		public bool firstOfGroup;
		public double IndexValue;

		public MinimumStartTime MinStartTimeForAlgorithm;
		
		
		public List<BoilerStartEndDate> MyList;

		Dictionary<string,bool> CanProducedTogetherDic;
	}
}
