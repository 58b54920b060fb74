-- Prepara la tabla de usuarios para la sincronización con TELTELIN Nube: el scope del área se filtra por
-- IDSUCURSAL, así que cada renglón lleva la sucursal (y la aplicación) de TBASISTEMA. El trigger
-- las pone en los renglones nuevos que llegan sin ellas; el UPDATE, en los que ya están.
CREATE OR ALTER TRIGGER TRG_TBAUSUARIO_NUBE ON TBAUSUARIO AFTER INSERT AS
UPDATE TBAUSUARIO SET IDSUCURSAL = (SELECT IdSucursal FROM TBASISTEMA WHERE IDSISTEMA = 1) WHERE IDSUCURSAL IS NULL
GO
UPDATE TBAUSUARIO SET IDSUCURSAL = (SELECT IdSucursal FROM TBASISTEMA WHERE IDSISTEMA = 1) WHERE IDSUCURSAL IS NULL
