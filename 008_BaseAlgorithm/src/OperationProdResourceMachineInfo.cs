using System;using System.Collections.Generic;using System.Linq;using System.Text;using ScheduleDataModel;using Dorlevel.Schedule;namespace BaseAlgorithm{
#region OperationProdResourceMachineInfo
public partial class OperationProdResourceMachineInfo
{
        #region private double GetProducibleQuantityOfLotValuesAndPrepareDic(IOperation activeJobOperation, IMachine activeJobOperationMachine, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, ref DateTime BaseTime, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic)
        /// <summary>
        /// Collects, for each prerequirement, the unused lots that have finished by BaseTime and
        /// returns the smallest producible amount over all prerequirements. BaseTime is pushed
        /// forward until no prerequirement meets a later-ending lot before it has a finished one.
        /// The caller receives the moved time through the ref parameter.
        /// </summary>
        private double GetProducibleQuantityOfLotValuesAndPrepareDic(IOperation activeJobOperation,
                                                                     IMachine activeJobOperationMachine,
                                                                     Dictionary<PreRequirementInfo, List<CandidateUsageClass>>
                                                                         preReqCandidaJobUsageDic,
                                                                     ref DateTime BaseTime,
                                                                     Dictionary<PreRequirementInfo,
                                                                             List<CandidateUsageClass>>
                                                                         preReqNearestCanjobUsageItemListDic)
        {
            try
            {
                // The output dictionary is rebuilt on every call and on every restart, so lots
                // collected at an earlier BaseTime never mix with those of a later one.
                preReqNearestCanjobUsageItemListDic.Clear();

                for (int i = 0; i < preReqCandidaJobUsageDic.Count; i++)
                {
                    PreRequirementInfo pr = preReqCandidaJobUsageDic.Keys.ElementAt(i);
                    List<CandidateUsageClass> lst = preReqCandidaJobUsageDic.Values.ElementAt(i);

                    for (int j = 0; j < lst.Count; j++)
                    {
                        CandidateUsageClass item = lst[j];

                        // Lots are taken in list order. Once a prerequirement already has a
                        // finished lot, lots ending after BaseTime are passed over without moving
                        // the time.
                        if (item.EndDate <= BaseTime)
                        {
                            if (!item.Used)
                            {
                                if (preReqNearestCanjobUsageItemListDic.ContainsKey(pr))
                                {
                                    preReqNearestCanjobUsageItemListDic[pr].Add(item);
                                }
                                else
                                {
                                    List<CandidateUsageClass> lst2 = new List<CandidateUsageClass>();
                                    lst2.Add(item);
                                    preReqNearestCanjobUsageItemListDic.Add(pr, lst2);
                                }
                            }
                        }
                        else
                        {
                            if (!preReqNearestCanjobUsageItemListDic.ContainsKey(pr))
                            {
                                BaseTime = BaseTime.AddSeconds(1);
                                IAvailableTimeList allTimeList = activeJobOperationMachine.AvailableTimes;
                                if (allTimeList != null)
                                {
                                    IAvailableTime foundTime = null;
                                    try
                                    {
                                        foundTime = allTimeList.GetNextAvailableTimeAfterTime(BaseTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code +
                                                                         " makinesi için " + BaseTime.ToString() +
                                                                         " zamanından sonraki uygun zamanın bulunması işleminde hata",
                                                                         "GetProducibleQuantityOfLotValuesAndPrepareDic", ex);
                                    }
                                    if (foundTime != null)
                                        BaseTime = foundTime.StartTime;
                                }
                                else
                                    throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code +
                                                                     " makinesinin uygun zamanlar listesinin bulunması işleminde hata",
                                                                     "GetProducibleQuantityOfLotValuesAndPrepareDic");
                                preReqNearestCanjobUsageItemListDic.Clear();
                                // Setting i to -1 and breaking out makes the outer loop's i++
                                // restart at the first prerequirement with the later BaseTime.
                                // Every prerequirement is then re-checked against the same moment.
                                // The one-second step before the window lookup makes BaseTime
                                // advance on every restart, even when no later available window is
                                // found.
                                i = -1;
                                break;
                            }
                        }
                    }
                }

                double ResQuantity = 0;
                // A prerequirement with no finished unused lot is absent here and does not enter
                // the minimum. With no entries at all the result is zero. Example: lots summing to
                // 40 and 25, both of job type with unit quantity 1, give 25.
                if (preReqNearestCanjobUsageItemListDic.Count > 0)
                    ResQuantity = preReqNearestCanjobUsageItemListDic.Min(
                        x => HowManyCanProduced(activeJobOperation, x.Key, x.Value.Sum(y => y.RemainingQuantity)));
                return ResQuantity;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(BaseTime.ToString() +
                                                 " tarihinde çizelgelenebilecek işlerin hangi ön ihtiyaçlardan karşılanacağının bulunması sırasında hata",
                                                 "GetProducibleQuantityOfLotValuesAndPrepareDic", ex);
            }
        }
        #endregion

        #region private double GetProducibleQuantityOfLotValues(IOperation activeJobOperation, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, ref DateTime BaseTime, Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic)
        /// <summary>
        /// Like the method above, but uses a single nearest lot per prerequirement. The chosen lot
        /// is stored in preReqNearestCanjobUsageItemDic and reused on later calls for the same
        /// prerequirement instead of being searched again.
        /// </summary>
        private double GetProducibleQuantityOfLotValues(IOperation activeJobOperation,
                                                        Dictionary<PreRequirementInfo, List<CandidateUsageClass>>
                                                            preReqCandidaJobUsageDic, ref DateTime BaseTime,
                                                        Dictionary<PreRequirementInfo, CandidateUsageClass>
                                                            preReqNearestCanjobUsageItemDic)
        {
            try
            {
                // Upper bound that any real amount replaces. It is returned unchanged when
                // preReqCandidaJobUsageDic is empty.
                double Min = 100000000;
                foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> kvp in preReqCandidaJobUsageDic)
                {
                    CandidateUsageClass item2;
                    if (preReqNearestCanjobUsageItemDic.ContainsKey(kvp.Key))
                        item2 =
                            preReqNearestCanjobUsageItemDic[kvp.Key];
                    else
                    {
                        if (kvp.Value.Count > 0)
                        {
                            item2 = GetNearestLotValue(kvp.Value, ref BaseTime);
                            if (item2 != null)
                                preReqNearestCanjobUsageItemDic.Add(kvp.Key, item2);
                            else
                                throw new
                                    BaseAlgorithmException("İşin '" + kvp.Key.PreReq.Product.Code +
                                                           "' önihtiyacını karşılayabileceği bir iş parçacığı bulunamdı",
                                                           "GetProducibleQuantityOfLotValues");
                        }
                        else
                            throw new
                                BaseAlgorithmException("İşin '" + kvp.Key.PreReq.Product.Code +
                                                       "' önihtiyacını karşılayabileceği iş parçacıkları listesi boş olduğundan herhangi bir uygun parça bulunamdı",
                                                       "GetProducibleQuantityOfLotValues");
                    }
                    double ResQuantity = HowManyCanProduced(activeJobOperation, kvp.Key, item2.RemainingQuantity);
                    if (
                        Utils.CompareValue(Min,
                                           ResQuantity) == 1)
                    {
                        Min = ResQuantity;
                    }
                }
                return Min;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin önihtiyaclarını karşılayabileceği en uygun iş parçacıklarının bulunması işleminde hata",
                                                 "GetProducibleQuantityOfLotValues", ex);
            }
        }

        #endregion

        #region private double HowManyCanProduced(IOperation activeJobOperation, PreRequirementInfo preReq, double Quantity)
        /// <summary>
        /// Only job-type prerequirements are scaled by the unit quantity. Stock or document
        /// quantities count one to one. Example: 40 remaining with unit quantity 0.5 gives 20.
        /// </summary>
        private double HowManyCanProduced(IOperation activeJobOperation, PreRequirementInfo preReq, double Quantity)
        {
            try
            {
                if (preReq.PreReqType == TPreReqType.prtJob)
                    return Quantity * preReq.PreReq.UnitPreRequirementQuantity;

                return Quantity;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(preReq.PreReq.Product.Code +
                                                 " önihtiyacına ait iş parçacığı ile ne kadarlık bir üretim yapılabileceğinin hesaplanması sırasında hata",
                                                 "HowManyCanProduced", ex);
            }
        }
        #endregion

        #region private static CandidateUsageClass GetNearestLotValue(List<CandidateUsageClass> list, ref DateTime BaseTime)
        /// <summary>
        /// Picks the lot to use for one prerequirement. The list must be non-empty, because the
        /// backward scan reads list[index] without a count check. BaseTime may be moved to the
        /// chosen lot's EndDate.
        /// </summary>
        private static CandidateUsageClass GetNearestLotValue(List<CandidateUsageClass> list, ref DateTime BaseTime)
        {
            CandidateUsageClass item = null;
            bool WasAfter = false;

            int index = 0;
            index = BinarySearch(list, BaseTime);

            // The forward scan keeps overwriting item with each unused lot finished by BaseTime,
            // so the latest finished one wins. It stops at the first unused lot ending later.
            for (int i = index; i < list.Count; i++)
            {
                CandidateUsageClass item2 = list[i];

                if (!item2.Used)
                {
                    if (item2.EndDate <= BaseTime)
                    {
                        item = item2;
                        WasAfter = true;
                    }
                    else
                    {
                        if (!WasAfter)
                        {
                            item = item2;
                            // A later-ending lot is taken only when no finished lot came before
                            // it. BaseTime moves to its EndDate so the operation is not placed
                            // before that lot is ready.
                            BaseTime = item.EndDate;

                        }
                        break;
                    }
                }
            }

            // Falls back to scanning backward from the start index when everything from it onward
            // is already used.
            if (item == null)
            {
                for (int i = index; i > -1; i--)
                {
                    CandidateUsageClass item2 = list[i];

                    if (!item2.Used)
                    {
                        if (item2.EndDate <= BaseTime)
                        {
                            item = item2;
                            WasAfter = true;
                        }
                        else
                        {
                            if (!WasAfter)
                            {
                                item = item2;
                                BaseTime = item.EndDate;
                            }
                            break;
                        }
                    }
                }
            }
            return item;
        }

        #endregion

        #region private static int BinarySearch(List<CandidateUsageClass> list, DateTime BaseTime)
        /// <summary>
        /// Returns an index into a list assumed ordered by EndDate ascending. This is the index of
        /// an exact EndDate match, otherwise the last entry ending before BaseTime, otherwise 0. An
        /// empty list also gives 0. Example: EndDates 8:00, 9:00, 10:00 with BaseTime 9:30 give 1;
        /// BaseTime 7:00 gives 0.
        /// </summary>
        private static int BinarySearch(List<CandidateUsageClass> list, DateTime BaseTime)
        {
            int low, high, middle, result = 0;
            DateTime loopTime;
            CandidateUsageClass currentCandidate = null;

            if (list.Count > 0)
            {
                low = -1;
                high = list.Count;

                // Invariant: entries at or below low end no later than BaseTime, and entries at or
                // above high end after it. The values -1 and Count act as sentinels for the two
                // ends.
                while (low < high - 1)
                {
                    middle = (low + high) / 2;

                    if (middle > -1 && middle < list.Count)
                    {
                        currentCandidate = list[middle];
                        if (currentCandidate != null)
                        {
                            loopTime = currentCandidate.EndDate;
                            if (BaseTime < loopTime)
                            {
                                high = middle;
                            }
                            else if (BaseTime == loopTime)
                            {
                                return middle;
                            }
                            else
                            {
                                low = middle;
                            }
                        }
                        else
                        {
                            // A null entry ends the search, and the caller's scan then starts from
                            // the head of the list.
                            result = 0;
                            break;
                        }
                        // Math.Max folds the case where BaseTime precedes every EndDate (low still
                        // -1) into index 0.
                        result = Math.Max(0, low);
                    }

                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }

        #endregion
        #region public void AfterUnSchedule(List<Machine> MachineList)
        /// <summary>
        /// Undoes the effects of placing this operation on its machine. Each step relies on the one
        /// before; the prerequirement check runs last so it sees the restored machine, resource and
        /// start-time state.
        /// </summary>
        public void AfterUnSchedule(List<Machine> MachineList)
        {
            try
            {

                #region 1:
                if (this.Operation.IsScheduled)
                {
                    // While the operation still reports itself as scheduled, this entry goes back
                    // into the machine's candidate list. For a fixed operation, each sibling
                    // returns to the fix list of every machine it is fixed to.
                    this.AvailableMachine.OperationProdResourceMachineInfos.Add(this);

                    #region Fix Makine elemanları
                    /// eğer çizelgeden çıkan iş sabit ise sabitlendiği tüm makinelerde oprmiList e eklenir
                    if (OperationItem.isFixed)
                    {
                        foreach (OperationProdResourceMachineInfo tmpOPRMI2 in OperationItem.siblingOprmiList)
                        {
                            if (OperationItem.FixMachineCodeList.Contains(tmpOPRMI2.AvailableMachine.code))
                                tmpOPRMI2.AvailableMachine.FixOperationProdResourceMachineInfos.Add(tmpOPRMI2);
                        }
                    }
                    #endregion
                }
                #endregion

                #region 2:
                this.AvailableMachine.ScheduledOperationProdResourceMachineInfos.Remove(this);

                #endregion

                #region 3:
                // Puts back the minimum start times that were changed for operations produced
                // together with this one, using the values recorded when they were first changed.
                this.RestoreUpdatedminStartTimeForCanProducibleTogether();
                #endregion
                #region 4:

                this.AvailableMachine.RemoveBoilerStartEndDatesList(this);


                #endregion

                #region 5:

                // The machine's next free moment becomes the start of the first available window
                // after this operation's former start, so the freed slot can be filled again.
                this.AvailableMachine.availableTime = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(ScheduledStartTime).StartTime;
                #endregion

                #region 6 7:
                foreach (ProdResourceClass tmpProdRes in ProdResourceItems)
                {
                    double HowManyAvailableBetween = tmpProdRes.ProdResource.HowManyAvailableBetween(ScheduledStartTime, CompletionTime);

                    #region 7:
                    // Only when enough units of the resource are free over the whole former
                    // interval is its next single-unit availability pushed to waiting operations.
                    if (HowManyAvailableBetween >= tmpProdRes.RequiredProdResourceCount)
                    {
                        IAvailableTimeList availableList = tmpProdRes.ProdResource.AvailableTimesForQuantity(1);
                        IAvailableTime availableTime = availableList.GetNextAvailableTimeAfterTime(ScheduledStartTime);


                        string prodResCode = tmpProdRes.ProdResourceCode;

                        // ilgili Op'In makinelerini bul 
                        foreach (Machine tmpMachine in MachineList)
                        {
                            // Every candidate operation on any machine that needs the same
                            // resource code gets its resource-availability start time updated, not
                            // only those on this machine.
                            List<OperationProdResourceMachineInfo> lstOp =
                                tmpMachine.OperationProdResourceMachineInfos.Where(
                                    x => x.ProdResourceItems.Exists(pr => pr.ProdResourceCode == prodResCode)).
                                    ToList();
                            foreach (OperationProdResourceMachineInfo tmpResMachine in lstOp)
                            {
                                tmpResMachine.MinStartTimeForProdResourcesAvailablity.UpdateValue(availableTime.StartTime,
                                                                                                  true);
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region 8:
                CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true, true);
                #endregion
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesine yerleştirilmiş olan " +
                                                 Job.ProductionOrder.Number + " numaralı işemrinin " + OperationItem.OperationItem.Code + " kodlu operasyonun makineden kaldırılması sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata",
                                                 "AfterUnSchedule", ex);
            }
        }
        #endregion

        #region void RestoreUpdatedminStartTimeForCanProducibleTogether()
        void RestoreUpdatedminStartTimeForCanProducibleTogether()
        {
            foreach (OperationProdResourceMachineInfo tmp in UpdatedCanProducibleTogetherOprmiDic.Keys)
            {
                tmp.MinStartTimeForCanProducibleTogether.UpdateValue(UpdatedCanProducibleTogetherOprmiDic[tmp], true);
            }
        }
        #endregion

        #region internal void AddToUpdatedCanProducibleTogetherOprmiDic(OperationProdResourceMachineInfo tmpOprmi, DateTime oldMinStarTimeForCanProducibleTogether)
        /// <summary>
        /// Only the first value per operation is kept, so a later restore returns to the start time
        /// that held before any change made while this one was placed.
        /// </summary>
        internal void AddToUpdatedCanProducibleTogetherOprmiDic(OperationProdResourceMachineInfo tmpOprmi, DateTime oldMinStarTimeForCanProducibleTogether)
        {
            if (!this.UpdatedCanProducibleTogetherOprmiDic.ContainsKey(tmpOprmi))
                this.UpdatedCanProducibleTogetherOprmiDic.Add(tmpOprmi, oldMinStarTimeForCanProducibleTogether);
        }
        #endregion

        /// <summary>
        /// Clearing drops the recorded start times, so a later restore cannot re-apply values from
        /// an earlier placement.
        /// </summary>
        internal void ClearCanProducibleTogetherOprmiDic()
        {
            this.UpdatedCanProducibleTogetherOprmiDic.Clear();
        }
        #region CheckProdResourcesRemainingLifetimeEnoughToSchedule

        /// <summary>
        /// With an empty code every non-employee resource that has a lifetime is checked. With a
        /// code, only that resource is checked, and a code not in the list passes.
        /// </summary>
        public bool CheckProdResourcesRemainingLifetimeEnoughToSchedule(string specifiedPrcCode="")
        {
            try
            {
                Utility.ProfilerStart("CheckProdResourcesRemainingLifetimeEnoughToSchedule");
                if (specifiedPrcCode == "")
                {
                    foreach (ProdResourceClass tmpProdRes in this.ProdResourceItems)
                    {
                        if (tmpProdRes.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee
                            && tmpProdRes.ProdResource.ProductionResourceInfo.HasLifetime)
                        {
                            // Needed lifetime is per-unit consumption times the operation
                            // quantity. Example: 0.02 × 500 = 10, so a remaining lifetime of 8
                            // returns false.
                            double prodResourceLifetimeConsumption = tmpProdRes.LifetimeConsumption * ProductionOperationQuantity;
                            if (tmpProdRes.ProdResource.RemainingLifetime() < prodResourceLifetimeConsumption)
                                return false;
                        }
                    }
                }
                else
                {
                    ProdResourceClass tmpProdRes = this.ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == specifiedPrcCode);
                    if (tmpProdRes != null && tmpProdRes.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee
                            && tmpProdRes.ProdResource.ProductionResourceInfo.HasLifetime)
                    {
                        double prodResourceLifetimeConsumption = tmpProdRes.LifetimeConsumption * ProductionOperationQuantity;
                        if (tmpProdRes.ProdResource.RemainingLifetime() < prodResourceLifetimeConsumption)
                            return false;
                    }

                }
                
                return true;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin kaynağın kalan ömrüyle tamamı planlanabilecek bir işin olup olmadığının kontrolu aşamasında hata" + GetExceptionDescription(), "CheckProdResourcesRemainingLifetimeEnoughToSchedule", ex);
            }
            finally
            {
                Utility.ProfilerStop("CheckProdResourcesRemainingLifetimeEnoughToSchedule");
            }
        }

        #endregion

        #region FindRoboticGroup
        /// <summary>
        /// Fills RoboticGroupValueList with the employee sets that may work together for each
        /// mould. pTableParamDic is a lookup shared between calls and avoids asking the resource
        /// again for the same key.
        /// </summary>
        public void FindRoboticGroup(Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> pTableParamDic)
        {
            #region Kodlar
            try
            {
                Utility.ProfilerStart("FindRoboticGroup");

                if (this.MouldAsProdResourceItems.Count > 0)
                {
                    foreach (ProdResourceClass mdlProdResClass in this.MouldAsProdResourceItems)
                    {
                        FindRoboticGroupOfProdResource(pTableParamDic, mdlProdResClass.ProdResourceCode, mdlProdResClass.ProdResource.ProductionResourceInfo.GroupCode);
                    }
                }
                else
                {
                    // With no mould, "-1" and an empty group code stand for the mould in both the
                    // lookup key and the stored results.
                    FindRoboticGroupOfProdResource(pTableParamDic, "-1", "");
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Personel-Makine eşleşmelerinin bulunması sırasında hata" + GetExceptionDescription(), "FindRoboticGroup", ex);
            }
            finally
            {
                Utility.ProfilerStop("FindRoboticGroup");
            }
            #endregion
        }

        private void FindRoboticGroupOfProdResource(Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> pTableParamDic, string pProdResourceCode, string pProdResourceGroupCode)
        {
            foreach (ProdResourceClass empproderitem in this.EmployeeAsProdResourceItems)
            {
                IProdResource tmp = empproderitem.ProdResource;
                if (tmp != null)
                {
                    string tblPrmDicKey = Utility.GetTableParamDicKey(empproderitem.ProdResourceCode, this.MachineItem.Machine.Code, pProdResourceCode);
                    if (!pTableParamDic.ContainsKey(tblPrmDicKey))
                    {
                        string retVal = tmp.GetCandidateEmployeesSimultaneouslyWorkingSets(this.MachineItem.Machine.Code, this.MachineItem.Machine.GroupCode, pProdResourceCode, pProdResourceGroupCode);
                        if (retVal != null)
                        {
                            // The returned text is read as comma-separated "code=number" pairs,
                            // for example "X=2,Y=1". A pair without '=' or with a non-integer
                            // number throws, and FindRoboticGroup wraps the error.
                            List<string> tmpList = retVal.Split(',').ToList();
                            List<CandidateEmployeesSimultaneouslyWorkingSet> tmpTableParamList = new List<CandidateEmployeesSimultaneouslyWorkingSet>();

                            foreach (string item in tmpList)
                            {
                                string[] tmp3 = item.Split('=');
                                CandidateEmployeesSimultaneouslyWorkingSet tmpCndEmpSimL = new CandidateEmployeesSimultaneouslyWorkingSet(tmp3[0], int.Parse(tmp3[1]));
                                tmpTableParamList.Add(tmpCndEmpSimL);
                            }

                            // Separate list instances go to the shared lookup and to this
                            // operation's results, so adding to one does not change the other.
                            List<CandidateEmployeesSimultaneouslyWorkingSet> tmpLst = tmpTableParamList.ToList();


                            pTableParamDic.Add(tblPrmDicKey, tmpLst);

                            if (!this.RoboticGroupValueList.ContainsKey(empproderitem.ProdResourceCode))
                            {

                                Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> itcandidateDic = new Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>();
                                List<CandidateEmployeesSimultaneouslyWorkingSet> ite = new List<CandidateEmployeesSimultaneouslyWorkingSet>();

                                itcandidateDic.Add(pProdResourceCode, ite);

                                ite.AddRange(tmpTableParamList);

                                this.RoboticGroupValueList.Add(empproderitem.ProdResourceCode, itcandidateDic);
                            }
                            else
                            {
                                Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> itcandidateDic = this.RoboticGroupValueList[empproderitem.ProdResourceCode];
                                List<CandidateEmployeesSimultaneouslyWorkingSet> ite;
                                if (!itcandidateDic.TryGetValue(pProdResourceCode, out ite))
                                {
                                    ite = new List<CandidateEmployeesSimultaneouslyWorkingSet>();
                                    itcandidateDic.Add(pProdResourceCode, ite);
                                }
                                // Sets are appended, so calling again for the same employee and
                                // mould adds the same sets a second time.
                                ite.AddRange(tmpTableParamList);
                            }
                        }
                    }
                    else
                    {
                        List<CandidateEmployeesSimultaneouslyWorkingSet> tmpLst = pTableParamDic[tblPrmDicKey].ToList();
                        if (!this.RoboticGroupValueList.ContainsKey(empproderitem.ProdResourceCode))
                        {
                            Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> itcandidateDic = new Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>();
                            List<CandidateEmployeesSimultaneouslyWorkingSet> ite = new List<CandidateEmployeesSimultaneouslyWorkingSet>();
                            itcandidateDic.Add(pProdResourceCode, ite);
                            ite.AddRange(tmpLst);
                            this.RoboticGroupValueList.Add(empproderitem.ProdResourceCode, itcandidateDic);
                        }
                        else
                        {
                            Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> itcandidateDic = this.RoboticGroupValueList[empproderitem.ProdResourceCode];
                            List<CandidateEmployeesSimultaneouslyWorkingSet> ite;
                            if (!itcandidateDic.TryGetValue(pProdResourceCode, out ite))
                            {
                                ite = new List<CandidateEmployeesSimultaneouslyWorkingSet>();
                                itcandidateDic.Add(pProdResourceCode, ite);
                            }
                            ite.AddRange(tmpLst);
                        }
                    }
                }
            }
        }

        #endregion

        #region CheckFullOtomatic

        /// <summary>
        /// Makinanın full otomatik olup olmadığını kontrol eder.
        /// </summary>
        public void CheckFullOtomatic()
        {
            try
            {

                Utility.ProfilerStart("CheckFullOtomatic");

                // The first mould that makes the machine automatic ends the search. With no moulds
                // the flag keeps its previous value.
                foreach (ProdResourceClass p in MouldAsProdResourceItems)
                { 
                
                    isFullOtomatic = MachineItem.Machine.CheckOtomaticByProdResource(p.ProdResourceCode);
                       if (isFullOtomatic)
                       {
                           break;
                       }
                }
                
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(MachineItem.Machine.Description + " Makinesinin işçi kullanımı gerektirip gerektirmediğinin bulunması işleminde hata", "CheckFullOtomatic", ex);
            }
            finally
            {
                Utility.ProfilerStop("CheckFullOtomatic");
            }
        }

        #endregion

        #region CanProducedTogether
        internal bool CanProducedTogether(OperationProdResourceMachineInfo tmpOprmi)
        {
            try
            {
                Utility.ProfilerStart("CanProducedTogether");
                bool retVal;
                // The "##" separator keeps keys distinct, for example codes "1"+"23" and "12"+"3".
                string key = tmpOprmi.Operation.Code + "##" + tmpOprmi.MachineItem.Machine.Code + "##" + tmpOprmi.Job.Product.Code + "##" + tmpOprmi.Job.Product.ConfigCode;

                if (CanProducedTogetherDic.TryGetValue(key, out retVal))
                    return retVal;
                

                // Both machine codes must be numeric text. int.Parse throws otherwise, and the
                // catch below wraps that error.
                int adayOp = int.Parse(this.MachineItem.Machine.Code);
                int incomingOp = int.Parse(tmpOprmi.MachineItem.Machine.Code);

                retVal = Operation. CanProducedTogether(
                    adayOp,
                    tmpOprmi.Operation.Code,
                    incomingOp,
                    tmpOprmi.Job.Product.Code,
                    tmpOprmi.Job.Product.ConfigCode);

                // Negative answers are cached too, so a pair is never evaluated twice.
                CanProducedTogetherDic.Add(key, retVal);

                return retVal;

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Operasyon ile " + tmpOprmi.Job.ProductionOrder.Number +
                                                 " numaralı iş emrinin " + tmpOprmi.Operation.Code +
                                                 " kodlu operasyonunun " + tmpOprmi.MachineItem.Machine.MachineInfo.Code +
                                                 " kodlu makinesinde yapılması durumunda birlikte yapılabilir kuralına uygunluğunun kontrolu sırasında hata" + GetExceptionDescription(),
                                                 "CanProducedTogether", ex);
            }
            finally
            {
                Utility.ProfilerStop("CanProducedTogether");
            }
        }

        #endregion
    }
    #endregion


}
