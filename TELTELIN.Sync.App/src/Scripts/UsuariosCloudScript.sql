-- Prepares the users table for the TELTELIN Nube sync: the area's scope is filtered by
-- IDSUCURSAL, so each row carries the branch (and application) of TBASISTEMA. The trigger sets
-- them on new rows that arrive without them; the UPDATE, on the rows already there.
CREATE OR ALTER TRIGGER TRG_TBAUSUARIO_NUBE ON TBAUSUARIO AFTER INSERT AS
UPDATE TBAUSUARIO SET IDSUCURSAL = (SELECT IdSucursal FROM TBASISTEMA WHERE IDSISTEMA = 1) WHERE IDSUCURSAL IS NULL
GO
UPDATE TBAUSUARIO SET IDSUCURSAL = (SELECT IdSucursal FROM TBASISTEMA WHERE IDSISTEMA = 1) WHERE IDSUCURSAL IS NULL
