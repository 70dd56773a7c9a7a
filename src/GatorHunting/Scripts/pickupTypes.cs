public enum pickupTypes { cash, xp, bigshot, noreload, repair, autoCrit, speedup }
